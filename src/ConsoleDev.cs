#if DEBUG
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    public class ConsoleDev
    {
        private ConsoleWindow window, suggestionWindow;
        bool suggestionWindowActive = false;
        protected Text cvarText;

        public ConsoleWindow Window
        {
            get { return window; }
            set { window = value; }
        }

        public string InputLine
        {
            get { return sInputLine; }
            set
            {
                sInputLine = value;
                window.Lines[window.Lines.Count - 1] = new ColoredString(sInputLine, Color.LightGray);
            }
        }

        public CVar<bool> Visible = new CVar<bool>(false, "Sys_Console_Visible");

        private string sInputLine = "\\";

        private List<ColoredString> lHistory = new List<ColoredString>();

        public List<ColoredString> History
        {
            get { return lHistory; }
            set { lHistory = value; }
        }

        protected List<string> lCommandList = new List<string>();

        private int iLinesFitCount = 10;
        private int CVarHeight = 16;

        public ConsoleDev()
        {
            window = new ConsoleWindow(Data.GetTexture("console"), Vector2.Zero, (int)Settings.Opt_Vid_ResolutionStandard.Value.X, (int)(Settings.Opt_Vid_ResolutionStandard.Value.Y/2));
            suggestionWindow = new ConsoleWindow(Data.GetTexture("console"));
        }

        public virtual void Initialize()
        {
            window.Initialize();
            suggestionWindow.Initialize();
            cvarText = new Text("", Vector2.Zero, Data.GetFont("console"));
            cvarText.Initialize();

            iLinesFitCount = window.FitCount() - 1;

            AddLine(new ColoredString("Console started.", Color.White));

            lCommandList.Add(@"\help          - shows help");
            lCommandList.Add(@"\quit          - instant quit");
            lCommandList.Add(@"\showcvar      - shows a cvar value on the UI");
            lCommandList.Add(@"\hidecvar      - hides a cvar from the UI");
            lCommandList.Add(@"\setcvar       - sets the value of a cvar, this may not work for all values");
            lCommandList.Add(@"\cvarlist      - complete list of all CVars and their values");
            lCommandList.Add(@"\startserver   - starts a network server");
            lCommandList.Add(@"\startclient   - starts a network client that autojoins the first server it finds");
            lCommandList.Add(@"\makechar      - creates a replicated char (for testing)");
        }

        public void Update(GameTime gameTime)
        {
            if (Visible.Value)
            {
                string sLastKeyString = KeyInput.Get();
                if (sLastKeyString == "#backspace")
                {
                    if (InputLine.Length > 0)
                    {
                        InputLine = InputLine.Substring(0, InputLine.Length - 1);
                    }
                }
                else if (sLastKeyString == "#enter")
                {
                    RunCommand(InputLine);
                    InputLine = @"\";
                }
                else if (sLastKeyString != null)
                {
                    InputLine += sLastKeyString;
                }

                if (Input.KeyPressed(Keys.Tab))
                {
                    InputLine = CompleteSuggestion(InputLine);
                }
                ActivateSuggestion(InputLine);

                if (suggestionWindowActive)
                {
                    suggestionWindow.Update(gameTime);
                }


                window.Update(gameTime);
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
            if (Settings.Sys_DeveloperMode.Value)
            {
                if (Visible.Value)
                {
                    window.Draw(gameTime);
                    if (suggestionWindowActive && suggestionWindow.Lines.Count > 0)
                    {
                        suggestionWindow.Draw(gameTime);
                    }
                }
                else
                {
                    DrawCVars(gameTime);
                    DrawMiniConsole(gameTime);
                }
            }
        }

        public void DrawCVars(GameTime gameTime)
        {
            int Count = 0;
            foreach (CVarBase cvar in CVarBase.AllCVars)
            {
                if (cvar.Visible)
                {
                    cvarText.DisplayText = cvar.DrawString();
                    cvarText.Position = new Vector2(14, 12 + 4 * CVarHeight + Count * CVarHeight);
                    cvarText.Draw(gameTime);
                    Count++;
                }
            }
        }

        public void DrawMiniConsole(GameTime gameTime)
        {
            int Count = 0;

            for (int i = 0; i < 3; i++)
            {
                int v = History.Count - 3 + i;
                if (v < History.Count && v >= 0)
                {
                    if (History[v].Value.Length > 0)  //avoid lines being empty
                    {
                        cvarText.DisplayText = History[v].Value;
                    }
                    else
                    {
                        cvarText.DisplayText = " ";
                    }

                    cvarText.Position = window.Position + new Vector2(8, 12 + Count * CVarHeight);
                    cvarText.Draw(gameTime);
                }
                Count++;
            }
        }

        #region Adding Lines

        public void AddLine(ColoredString line)
        {
            line.Value = line.Value.Replace("\n", " "); 

            //check if previous line was identical
            line.IntTag = 1;
            if (lHistory.Count > 0)
            {
                if (line.Value == lHistory[lHistory.Count - 1].Value)
                {
                    lHistory[lHistory.Count - 1].IntTag++;
                }
                else
                {
                    lHistory.Add(line);
                }
            }
            else
            {
                lHistory.Add(line);
            }
            UpdateConsoleLines();
        }

        public void AddLine(string line)
        {
            AddLine(new ColoredString(line, Color.White));
        }

        public void AddLine(string line, Color color)
        {
            AddLine(new ColoredString(line, color));
        }


        #endregion

        #region ConsoleWindow Line Manipulation

        private void UpdateConsoleLines()
        {
            window.Lines.Clear();
            for (int i = 0; i < iLinesFitCount; i++)
            {
                int v = lHistory.Count - iLinesFitCount + i;
                if (v < lHistory.Count && v >= 0)
                {
                    if (lHistory[v].IntTag <= 1)
                    {
                        window.Lines.Add(lHistory[v]);
                    }
                    else
                    {
                        window.Lines.Add(new ColoredString(lHistory[v].Value + " x" + lHistory[v].IntTag, lHistory[v].Color));
                    }
                }
                else
                {
                    window.Lines.Add(new ColoredString(""));
                }
            }
            window.Lines.Add(new ColoredString(sInputLine, Color.LightGray));
        }

        #endregion

        #region Suggestion System

        private void UpdateSuggestionWindow(List<string> sugList, string filter)
        {
            suggestionWindow.Lines.Clear();
            if (filter != "")
            {
                foreach (string s in sugList)
                {
                    if (s.Substring(0, MathHelper.Min(filter.Length, s.Length)).ToLower() == filter.ToLower())
                    {
                        suggestionWindow.Lines.Add(new ColoredString(s, Color.White));
                    }
                }

            }
            else
            {
                foreach (string s in sugList)
                {
                    suggestionWindow.Lines.Add(new ColoredString(s, Color.White));
                }
            }
            suggestionWindow.Position = new Vector2(window.Position.X + 30, window.Position.Y + window.Height + 4);
            suggestionWindow.Autosize();
        }

        private List<string> CVarListToStringList(List<CVarBase> cvarlist)
        {
            List<string> sReturn = new List<string>();
            foreach (CVarBase cvarBase in cvarlist)
            {
                sReturn.Add(cvarBase.DrawString());
            }
            return sReturn;
        }

        public void ActivateSuggestion(string line)
        {
            string[] split = line.Split(' ');
            string sFilter = "";

            if (split.Length == 1)
            {
                if (split[0].Length > 0)
                {
                    if (split[0].Substring(0, 1) == "\\")
                    {
                        UpdateSuggestionWindow(lCommandList, split[0]);
                        suggestionWindowActive = true;
                    }
                }
                else
                {
                    suggestionWindowActive = false;
                }

            }
            else if (split.Length > 1)
            {
                if (split.Length > 1 && split[1].Length > 0)
                {
                    sFilter = split[1];
                }
                if (split[0] == "\\showcvar" || split[0] == "\\hidecvar" || split[0] == "\\setcvar")
                {
                    UpdateSuggestionWindow(CVarListToStringList(CVarBase.AllCVars), sFilter);
                    suggestionWindowActive = true;
                }
                else
                {
                    suggestionWindowActive = false;
                }
            }
        }

        private string CompleteSuggestion(string inputLine)
        {
            if (suggestionWindow.Lines.Count > 0)
            {
                string[] split = InputLine.Split(' ');
                string sLine = suggestionWindow.Lines[0].Value;
                int iChar = sLine.IndexOf(' ');
                int iColon = sLine.IndexOf(':');
                if (iColon < iChar && iColon > 0)
                {
                    iChar = iColon;
                }
                if (iChar == 0)
                {
                    iChar = sLine.Length - 1;
                }
                if (split.Length == 1)
                {
                    return sLine.Substring(0, iChar);
                }
                else if (split.Length > 1 && iChar > 0)
                {
                    return split[0] + " " + sLine.Substring(0, iChar);
                }
            }
            return inputLine;
        }

        #endregion

        #region Console Commands

        public virtual void RunCommand(string line)
        {
            string[] split = line.Split(' ');
            if (split.Length > 0)
            {
                switch (split[0])
                {
                    case @"\help":
                        ShowHelp();
                        break;

                    case @"\quit":
                        IxmeRio.This.Exit();
                        break;


                    case @"\showcvar":
                        if (split.Length > 1)
                        {
                            ShowCVar(split[1]);
                        }
                        else
                        {
                            AddLine(@"Syntax error. Usage: \showcvar myCVar", Color.Pink);
                        }
                        break;

                    case @"\hidecvar":
                        if (split.Length > 1)
                        {
                            HideCVar(split[1]);
                        }
                        else
                        {
                            AddLine(@"Syntax error. Usage: \hidecvar myCVar", Color.Pink);
                        }
                        break;

                    case @"\setcvar":
                        if (split.Length > 2)
                        {
                            SetCVar(split[1], split[2]);
                        }
                        else
                        {
                            AddLine(@"Syntax error. Usage: \setcvar myCVar 123     (for multiple values, seperate them with : )", Color.Pink);
                        }
                        break;

                    case @"\cvarlist":
                        foreach(CVarBase cvar in CVarBase.AllCVars)
                        {
                            AddLine(cvar.DrawString(), Color.Yellow);
                        }
                        break;

#if DEBUG
                    case @"\camerapos":
                        if (Camera2D.ActiveCameras != null)
                        {
                            AddLine(@"Camera 0 Position:" + Camera2D.ActiveCameras[0].Position.ToString());
                        }
                        break;
#endif

                    default:
                        AddLine(new ColoredString(@"Unknown command: " + split[0] + @"    type \help for a list of available commands"));
                        break;
                }
            }
        }

        private void ShowHelp()
        {
            AddLine(@"Console Commands:", Color.Yellow);
            foreach (string s in lCommandList)
            {
                AddLine("    " + s, Color.Yellow);
            }
        }

        private void ShowCVar(string name)
        {
            if (name != null && name != "")
            {
                foreach (CVarBase cvar in CVarBase.AllCVars)
                {
                    if (name.ToLower() == cvar.Name.ToLower())
                    {
                        cvar.Visible = true;
                        AddLine("CVar Visible: " + cvar.Name, Color.LightGreen);
                        return;
                    }
                }
            }


            AddLine("CVar '" + name + "' not found", Color.Pink);
        }

        private void HideCVar(string name)
        {
            if (name != null && name != "")
            {
                foreach (CVarBase cvar in CVarBase.AllCVars)
                {
                    if (name.ToLower() == cvar.Name.ToLower())
                    {
                        cvar.Visible = false;
                        AddLine("CVar Hidden: " + cvar.Name, Color.LightGreen);
                        return;
                    }
                }
            }


            AddLine("CVar '" + name + "' not found", Color.Pink);
        }

        public void SetCVar(string name, string value)
        {
            if (name != null && name != "")
            {
                foreach (CVarBase cvar in CVarBase.AllCVars)
                {
                    if (name.ToLower() == cvar.Name.ToLower())
                    {
                        cvar.SetValue(value);
                        AddLine("CVar '" + cvar.Name + "' attempted set to '" + value + "'.", Color.LightGreen);
                        return;
                    }
                }
            }


            AddLine("CVar '" + name + "' not found", Color.Pink);
        }

        #endregion

    }
}
#endif
