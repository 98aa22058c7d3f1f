/*
 * Wraps values that register in one global list and flag themselves to be sent whenever a sending
 * setter changes them. Update sends a flagged value through NetSendValue and then clears the flag.
 * RVarFloat adds smoothing: its setters record a start value, a target value and phase 0, and each
 * Update moves the visible value toward the target by NetPhaseAvg of the way.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    public abstract class RVarBase
    {
        #region fields
        /// <summary>
        /// One list shared by all type arguments; the RVar constructor adds every instance, and
        /// nothing here removes them.
        /// </summary>
        protected static List<RVarBase> allRVars = new List<RVarBase>();
        #endregion
        #region properties
        public static List<RVarBase> AllRVars { get { return RVarBase.allRVars; } set { RVarBase.allRVars = value; } }
        #endregion
        protected RVarBase() { }
        public abstract void Update();
    }
    public class RVar<T> : RVarBase
    {
        #region fields
        protected bool bNetChangeRequested = false;
        protected T pValue;
        #endregion
        #region properties
        public T Value
        {
            get { return pValue; }
            // Setting Value goes through the virtual SetValueInstant, so a subclass override
            // applies even through a base reference.
            set { SetValueInstant(value); }
        }
        #endregion
        public RVar(T item)
        {
            RVarBase.allRVars.Add(this);
            pValue = item;
        }
        public override string ToString()
        {
            return pValue.ToString();
        }
        public override void Update()
        {
            // The flag is cleared right after, so a changed value is sent once.
            if (bNetChangeRequested) { NetSendValue(); }
            // Clearing the flag every Update means a value that changed several times between
            // calls is still sent only once.
            bNetChangeRequested = false;
        }

        public virtual void SetValueInstant(T value)
        {
            pValue = value;
            bNetChangeRequested = true;
        }
        /// <summary>
        /// Changes the value without setting the send flag.
        /// </summary>
        public virtual void SetValueLocal(T value)
        {
            pValue = value;
        }
        protected void NetSendValue()
        {
        }
    }

    public class RVarFloat : RVar<float>
    {
        #region fields
        protected float pValuePast;
        protected float pValueFuture;
        protected float fPhase;
        #endregion
        #region properties
        /// <summary>
        /// Hides the base Value. Through an RVarFloat reference, setting it blends via SetValueDef.
        /// Through an RVar&lt;float&gt; reference, it calls the overridden SetValueInstant and
        /// jumps at once.
        /// </summary>
        public new float Value
        {
            get { return pValue; }
            set { SetValueDef(value);}
        }

        /// <summary>
        /// Phase step per Update; at 0.1 a blend reaches its target after 10 updates.
        /// </summary>
        public float NetPhaseAvg = 0.1f;
        #endregion

        #region constructors
        public RVarFloat() : base(0) { }
        public RVarFloat(float item) : base(item) { pValuePast = item; pValueFuture = item; }
        #endregion
        #region methods
        public override void Update()
        {
            // Phase stops at 1, so the value lands on the target and does not overshoot it.
            if (pValuePast != pValueFuture && fPhase <= 1)
            {
                // Example: blending from 0 to 10, phase is 0.3 after three updates, so the value
                // is 3.
                fPhase = MathHelper.Min(fPhase + NetPhaseAvg, 1);
                pValue = MathHelper.Lerp(pValuePast, pValueFuture, fPhase);
            }
            base.Update();
        }

        public virtual void SetValueDef(float value)
        {
            // Starts from the value currently shown, so retargeting in the middle of a blend
            // carries on from where it is.
            pValuePast = pValue;
            pValueFuture = value;
            fPhase = 0;

            bNetChangeRequested = true;
        }
        public virtual void SetValueAdd(float value)
        {
            pValuePast = pValue;
            // Adds to the pending target, not to the shown value. For example, a value shown at 2
            // while blending to 10, plus 5, now blends toward 15.
            pValueFuture += value;
            fPhase = 0;

            bNetChangeRequested = true;
        }
        public override void SetValueInstant(float value)
        {
            // Setting past and future equal makes Update's condition false, so there is no blend.
            pValuePast = value;
            pValueFuture = value;
            pValue = value;
            fPhase = 0;

            bNetChangeRequested = true;
        }
        public override void SetValueLocal(float value)
        {
            // Blends the same way as SetValueDef but leaves the send flag alone.
            pValuePast = pValue;
            pValueFuture = value;
            fPhase = 0;
        }
        #endregion
    }
}
