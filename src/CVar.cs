/*
 * Named, typed settings that add themselves to one shared static list when constructed, so other
 * code can walk every instance through CVarBase.AllCVars and read each as text through
 * ValueAsString or DrawString. Assigning Value stores the new value and then raises OnValueChange
 * with the instance as sender and null arguments.
 */
using System.Collections.Generic;

namespace IxmeRio
{
    public abstract class CVarBase
    {
        protected static List<CVarBase> allCVars = new List<CVarBase>();
        /// <summary>
        /// The setter swaps the whole registry; instances built earlier remain only in the old
        /// list, and later constructors add to the new one.
        /// </summary>
        public static List<CVarBase> AllCVars { get { return allCVars; } set { allCVars = value; } }

        private string name;
        private bool bVisible;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool Visible
        {
            get { return bVisible; }
            set { bVisible = value; }
        }
        public abstract string ValueAsString();
        public abstract string DrawString();
        public abstract void SetValue(string value);
    }

    public class CVar<T> : CVarBase
    {
        private T pValue;
        public T Value
        {
            get { return pValue; }
            set { pValue = value; CallValueChangeEvent(); }
        }
        public event ValueChangedHandler OnValueChange;

        public CVar(T item, string valueName)
		{
            AllCVars.Add(this);
            // Writes the field directly, so the starting value raises no change event.
            pValue = item;
            Name = valueName;
		}
        public override string ToString()
        {
            // pValue.ToString() throws NullReferenceException when T is a reference type and the
            // stored value is null; DrawString and ValueAsString behave the same way.
            return pValue.ToString();
        }
        public override string DrawString()
        {
            return Name + ": " + pValue.ToString();
        }
        public override string ValueAsString()
        {
            return pValue.ToString();
        }
        public override void SetValue(string value)
        {
            CallValueChangeEvent();
        }
        private void CallValueChangeEvent()
        {
            if (OnValueChange != null)
            {
                OnValueChange(this, null);
            }
        }
    }
}
