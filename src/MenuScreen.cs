using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
   /// <summary>
   /// The base MenuScreen frameclass
   /// </summary>
   public class MenuScreen
   {
      public MenuScreenState State;
      /// <summary>
      /// The currently selected option on this MenuScreen.
      /// </summary>
      public int Selection;
      /// <summary>
      /// The parent Menu of this screen.
      /// </summary>
      public Menu Menu;

      /// <summary>
      /// A collection of all assets to draw on this screen.
      /// </summary>
      public List<ScreenAsset> screenAssets = new List<ScreenAsset>();
      /// <summary>
      /// A list of all MenuItems on this screen.
      /// </summary>
      public List<MenuItem> menuSprites = new List<MenuItem>();
      /// <summary>
      /// A list of all selectable items on this screen.
      /// </summary>
      public List<MenuItem> selectionList = new List<MenuItem>();

      /// <summary>
      /// A list of all MenuItems on this screen.
      /// </summary>
      public List<MenuItem> MenuSprites
      {
         get { return menuSprites; }
         set { menuSprites = value; }
      }

      /// <summary>
      /// A list of all selectable items on this screen.
      /// </summary>
      public List<MenuItem> SelectionList
      {
         get { return selectionList; }
         set { selectionList = value; }
      }

      /// <summary>
      /// This MenuScreens' offset from the parent menu position.
      /// </summary>
      public Vector2 Position = Vector2.Zero;
      /// <summary>
      /// Calls the Execute method of the currently selected MenuItem if the player pressed A on the XBox 360 Controller.
      /// </summary>
      public bool ExecuteSelectionOnA = true;
      /// <summary>
      /// Should the player be able to go Back on pressing B?
      /// </summary>
      public bool MoveBackOnB = true;
      /// <summary>
      /// Which PlayerIndex was last interacting with this menuscreen?
      /// </summary>
      public static PlayerIndex LastActivePlayer;
      /// <summary>
      /// Repeat Delay when holding Up or Down.
      /// </summary>
      public int iRepeatDelay = 30;

      /// <summary>
      /// Optional MenuItem that is executed if pressed A on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardA;
      /// <summary>
      /// Optional MenuItem that is executed if pressed B on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardB;
      /// <summary>
      /// Optional MenuItem that is executed if pressed X on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardX;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Y on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardY;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Left on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardLeft;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Right on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardRight;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Left Shoulder on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardLeftShoulder;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Right Shoulder on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardRightShoulder;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Left Trigger on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardLeftTrigger;
      /// <summary>
      /// Optional MenuItem that is executed if pressed Right Trigger on the XBox 360 Controller.
      /// </summary>
      public MenuItem StandardRightTrigger;

      /// <summary>
      /// Sets the parent menu of this screen
      /// </summary>
      /// <param name="menuParent"></param>
      public MenuScreen(Menu menuParent)
      {
         this.Menu = menuParent;
      }

      /// <summary>
      /// Loads or creates all items on this menuscreen
      /// </summary>
      public virtual void LoadItems()
      {
      }

      /// <summary>
      /// Initializes all loaded MenuItems and ScreenAssets loaded in the LoadItems method.
      /// </summary>
      public virtual void Initialize()
      {
         // Items must exist before they can be initialized, so LoadItems runs first.
         LoadItems();
         foreach (MenuItem obj in MenuSprites)
         {
            obj.Initialize();
         }
         foreach (ScreenAsset item in screenAssets)
         {
            item.Initialize();
         }
      }

      /// <summary>
      /// Resets the state of the menu screen
      /// </summary>
      public virtual void Reset()
      {
         // A reset screen goes back to Spawning, so the next UpdateStates lays out its items
         // again.
         State = MenuScreenState.Spawning;
      }

      /// <summary>
      /// What should happen when Moving the Menu Up or Down
      /// </summary>
      public virtual void ActionMove()
      {
      }

      /// <summary>
      /// What should happen when pressing A (Select) on this MenuScreen
      /// </summary>
      public virtual void ActionEnter()
      {
      }

      /// <summary>
      /// What should happen when pressing B (Back) on this MenuScreen?
      /// </summary>
      public virtual void ActionBack()
      {
      }

      /// <summary>
      /// Updates the screen.
      /// </summary>
      /// <param name="gameTime"></param>
      public virtual void Update(GameTime gameTime)
      {
         foreach (MenuItem obj in MenuSprites)
         {
            obj.Update(gameTime);
         }
         foreach (ScreenAsset item in screenAssets)
         {
            item.Update(gameTime);
         }
         // States are updated after the items, so positions set on spawning take effect from the
         // next frame's item update.
         UpdateStates(gameTime);
      }

      /// <summary>
      /// Updates the states of this menuscreen.
      /// </summary>
      /// <param name="gameTime"></param>
      public virtual void UpdateStates(GameTime gameTime)
      {
         if (State == MenuScreenState.Spawning)
         {
            // Spawning lasts a single update: the items are placed and the screen becomes Idle at
            // once.
            State = MenuScreenState.Idle;
            for (int x = 0; x < MenuSprites.Count; x++)
            {
               // Items are stacked vertically 40 pixels apart, offset by the menu position plus
               // this screen's offset; item 3 sits 120 pixels down.
               MenuSprites[x].Position = Menu.Position + this.Position + new Vector2(0, x * 40);
            }
         }
         if (State == MenuScreenState.Dying)
         {
            // Dying also lasts only one update before the screen becomes Dead.
            State = MenuScreenState.Dead;
         }
      }

      /// <summary>
      /// Updates the input on the menu, calling function pointers on the menu items internally.
      /// </summary>
      public virtual void UpdateInput(GameTime gameTime)
      {

         // Input is only read while the screen is Idle, so no input is handled during Spawning,
         // Dying or Dead.
         if (State == MenuScreenState.Idle)
         {
            PlayerIndexExtended pl;
            //Check if we want to execute the selected MenuItem on A
            if (ExecuteSelectionOnA && GamePadInput.IsKeyPressed(KeyXBox.A_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               // The range check is needed because Selection is only wrapped further down, after
               // the up and down moves, so it can be out of range here.
               if (selectionList.Count > 0 && Selection >= 0 && Selection < selectionList.Count)
               {
                  SelectionList[Selection].Execute(gameTime);
                  ActionEnter();
               }
            }

            if (MoveBackOnB && GamePadInput.IsKeyPressed(KeyXBox.B_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               // Moving back always goes through the active UI's menu, not the Menu field of this
               // screen.
               UI.ActiveUI.Menu.MenuMoveBack();
               ActionBack();
            }

            // A single click moves the selection by one; holding is handled by the analog repeat
            // below.
            if (GamePadInput.IsKeyPressed(KeyXBox.Grouped_Down_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               Selection += 1;
               ActionMove();
            }
            else if (GamePadInput.IsKeyPressed(KeyXBox.Grouped_Up_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               Selection -= 1;
               ActionMove();
            }

            // Both sticks and the d-pad are added together, so any one of them past 0.2 counts as
            // held.
            Vector2 AnalogValue = GamePadInput.ValueLS() + GamePadInput.ValueRS() + GamePadInput.ValueDPad();
            // A positive Y means up and lowers Selection. The first step comes after 30 updates
            // and later steps every 8 updates while held.
            if (AnalogValue.Y > 0.2f)
            {
               iRepeatDelay--;
               if (iRepeatDelay <= 0)
               {
                  Selection -= 1;
                  iRepeatDelay = 8;
                  ActionMove();
               }
            }
            else if (AnalogValue.Y < -0.2f)
            {
               iRepeatDelay--;
               if (iRepeatDelay <= 0)
               {
                  Selection += 1;
                  iRepeatDelay = 8;
                  ActionMove();
               }
            }
            else
               iRepeatDelay = 30;




            // The selection wraps at both ends; with an empty list it ends at -1, which the check
            // before Execute guards against.
            if (Selection > this.SelectionList.Count - 1)
               Selection = 0;
            else if (Selection < 0)
               Selection = this.SelectionList.Count - 1;

            // These use the plain button keys rather than the _Click keys used above, so they can
            // fire on the same press as A-select or B-back.
            if (StandardA != null && GamePadInput.IsKeyPressed(KeyXBox.A, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardA.Execute(gameTime);
            }

            if (StandardB != null && GamePadInput.IsKeyPressed(KeyXBox.B, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardB.Execute(gameTime);
            }

            if (StandardX != null && GamePadInput.IsKeyPressed(KeyXBox.X, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardX.Execute(gameTime);
            }

            if (StandardY != null && GamePadInput.IsKeyPressed(KeyXBox.Y, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardY.Execute(gameTime);
            }

            if (StandardLeft != null && GamePadInput.IsKeyPressed(KeyXBox.Grouped_Left_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardLeft.Execute(gameTime);
            }

            if (StandardRight != null && GamePadInput.IsKeyPressed(KeyXBox.Grouped_Right_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardRight.Execute(gameTime);
            }

            if (StandardLeftShoulder != null && GamePadInput.IsKeyPressed(KeyXBox.LeftShoulder_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardLeftShoulder.Execute(gameTime);
            }

            if (StandardRightShoulder != null && GamePadInput.IsKeyPressed(KeyXBox.RightShoulder_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardRightShoulder.Execute(gameTime);
            }

            if (StandardLeftTrigger != null && GamePadInput.IsKeyPressed(KeyXBox.LT_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardLeftTrigger.Execute(gameTime);
            }

            if (StandardRightTrigger != null && GamePadInput.IsKeyPressed(KeyXBox.RT_Click, out pl))
            {
               LastActivePlayer = Tools.PIEtoPI(pl);
               StandardRightTrigger.Execute(gameTime);
            }

            // pl holds only the value written by the last IsKeyPressed call that was evaluated;
            // when a Standard item is null, its check is skipped and pl is not updated.
            if (pl != PlayerIndexExtended.None)
               LastActivePlayer = Tools.PIEtoPI(pl);
         }
      }

      /// <summary>
      /// Draws all assets on this screen.
      /// </summary>
      /// <param name="gameTime"></param>
      public virtual void Draw(GameTime gameTime)
      {
         foreach (MenuItem obj in MenuSprites)
         {
            obj.Draw(gameTime);
         }
         foreach (ScreenAsset item in screenAssets)
         {
            item.Draw(gameTime);
         }
      }
   }
}
