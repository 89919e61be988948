/*
 * Keeps the local and online high-score tables, saves and loads the local ones in a binary file,
 * and draws one table at a time on screen. Init must run before anything else, because it builds
 * the table arrays that every other method indexes. Mode is the shared state that ties the methods
 * together. A profile with no name moves the manager to name entry, where typed characters and
 * Backspace edit the name. Enter saves the profile and asks whether to upload; answering Y sends
 * it from Update. Update advances the on-screen table on a timer, and Draw picks the local or
 * online table and any prompt from the current Mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;

namespace Carrion
{
    /// <summary>
    /// Passed to WindowInputCapturer as the IInputReceiver, so window character and key events
    /// arrive at InjectCharacter, InjectKeyPress and InjectKeyRelease.
    /// </summary>
    public class HighScoreManager : IInputReceiver
    {
        /// <summary>
        /// Milliseconds each table stays on screen before Update moves to the next one: 10000 ms is
        /// 10 seconds.
        /// </summary>
        private const float TableTimeMax = 10000;

        private List<int> TableDisplayOrder = new List<int>();

        /// <summary>
        /// Both arrays have one slot per ScoreTables value and are indexed by casting the enum to
        /// int; ScoreTables.Max is the count, not a valid slot.
        /// </summary>
        HighScoreTable[] Tables = new HighScoreTable[(int)ScoreTables.Max];
        HighScoreTable[] TablesOnline = new HighScoreTable[(int)ScoreTables.Max];

        IntPtr Win;
        WindowInputCapturer cap;

        /// <summary>
        /// Top position per table, read from the online XML and passed to Draw only while showing
        /// the online tables.
        /// </summary>
        int[] OnlinePlaceTopPos = new int[(int)ScoreTables.Max];
        /// <summary>
        /// Player's place per table, passed to every Draw call. SubmitProfile fills it from local
        /// results and FillOnlineHighscores from server results.
        /// </summary>
        int[] OnlinePlayerPlace = new int[(int)ScoreTables.Max];

        /// <summary>
        /// Milliseconds built up towards TableTimeMax; reset to 0 each time the shown table
        /// changes.
        /// </summary>
        float TableTime = 0;//If a table is alloted a certain time slice it will display for
        int CurrentTableIndex = 0; 

        SpriteFont HighScoreFont;   
        SpriteFont TitleFont;   

        HighScoreUploader Uploader;

        GraphicsDevice Device;

        /// <summary>
        /// Profile waiting for its name to be typed; the input handlers and Draw only act on it
        /// while it is not null.
        /// </summary>
        HighScoreProfile ToAddAfterNameEntry = null;

        public HighScoreMode Mode = HighScoreMode.Cycle;

        /// <summary>
        /// HighScoreManager is currently a singleton instantiated at runtime for ease of access acros the application
        /// </summary>
        public static HighScoreManager Manager = new HighScoreManager();

        /// <summary>
        /// Posts to a fixed address and ignores the result. Any exception from the post is caught
        /// and dropped, so a failed request never reaches the caller.
        /// </summary>
        public void QueryNetwork()
        {
            PostSubmitter Submitter = new PostSubmitter();

            Submitter.Url = "http://lemmyandbinky.example/Carrion/Test.php";            

            try
            {
                Submitter.Post();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Initialise the highscores screen
        /// </summary>
        /// <param name="highScoreFont">The font used to draw highscore entries</param>
        /// <param name="titleFont">The font used to draw title and player score info</param>
        /// <param name="device">Graphics device used to setup graphics and draw user interface elements</param>
        public void Init(SpriteFont highScoreFont, SpriteFont titleFont, GraphicsDevice device, IntPtr win)
        {
            // The fonts, device and window handle are stored before the tables are built, and the
            // input capturer is created last, so input only arrives once the tables it edits
            // exist.
            TextManager.Purge();
            Win = win;

            Device = device;

            //Set pointers to fonts
            HighScoreFont = highScoreFont;
            TitleFont = titleFont;

            //Initialise highscore tables
            Tables[(int)ScoreTables.Highscore] = 
                new HighScoreTable(ScoreTables.Highscore, "Highscores");
            Tables[(int)ScoreTables.CoppersAvoided] = 
                new HighScoreTable(ScoreTables.CoppersAvoided, "Rozzers Avoided");
            Tables[(int)ScoreTables.VisitorsFooled] = 
                new HighScoreTable(ScoreTables.VisitorsFooled, "Visitors Fooled");
            Tables[(int)ScoreTables.ZombiesReanimated] = 
                new HighScoreTable(ScoreTables.ZombiesReanimated, "Zombies Reanimated");

            //Initialise highscore tables
            TablesOnline[(int)ScoreTables.Highscore] = 
                new HighScoreTable(ScoreTables.Highscore, "World Highscores");
            TablesOnline[(int)ScoreTables.CoppersAvoided] = 
                new HighScoreTable(ScoreTables.CoppersAvoided, "World Rozzers Avoided");
            TablesOnline[(int)ScoreTables.VisitorsFooled] = 
                new HighScoreTable(ScoreTables.VisitorsFooled, "World Visitors Fooled");
            TablesOnline[(int)ScoreTables.ZombiesReanimated] = 
                new HighScoreTable(ScoreTables.ZombiesReanimated, "World Zombies Reanimated");

            // Every table starts with a place of 30000 until SubmitProfile or FillOnlineHighscores
            // overwrites it.
            OnlinePlayerPlace[(int)ScoreTables.Highscore] = 30000;
            OnlinePlayerPlace[(int)ScoreTables.CoppersAvoided] = 30000;
            OnlinePlayerPlace[(int)ScoreTables.VisitorsFooled] = 30000;
            OnlinePlayerPlace[(int)ScoreTables.ZombiesReanimated] = 30000;

            //Cycle displaying of stats
            TableDisplayOrder.Add((int)ScoreTables.Highscore);
            TableDisplayOrder.Add((int)ScoreTables.CoppersAvoided);
            TableDisplayOrder.Add((int)ScoreTables.Highscore);
            TableDisplayOrder.Add((int)ScoreTables.VisitorsFooled);
            TableDisplayOrder.Add((int)ScoreTables.Highscore);
            TableDisplayOrder.Add((int)ScoreTables.ZombiesReanimated);

            //Populate test data into highscore tables
            PopulateTestData();

            // Hooks this object to the given window handle as its input receiver.
            cap = new WindowInputCapturer(Win, this);
        }

        /// <summary>
        /// Turns a table into the id string used in the server XML; the inverse of GetTableID. A
        /// value outside the four tables gives "undefined".
        /// </summary>
        public string GetTableIDString(ScoreTables table)
        {
            string TableID = "undefined";

            switch (table)
            {
                case ScoreTables.Highscore: TableID = "highscore"; break;
                case ScoreTables.CoppersAvoided: TableID = "coppersavoided"; break;
                case ScoreTables.VisitorsFooled: TableID = "visitorsfooled"; break;
                case ScoreTables.ZombiesReanimated: TableID = "zombiesreanimated"; break;
            }

            return TableID;
        }

        /// <summary>
        /// Matches an exact, case-sensitive id from the server XML. Any other string gives
        /// ScoreTables.Max, which is out of range as an array index.
        /// </summary>
        public ScoreTables GetTableID(string name)
        {
            if (name == "highscore") return ScoreTables.Highscore;
            if (name == "coppersavoided") return ScoreTables.CoppersAvoided;
            if (name == "visitorsfooled") return ScoreTables.VisitorsFooled;
            if (name == "zombiesreanimated") return ScoreTables.ZombiesReanimated;
            return ScoreTables.Max;
        }

        /// <summary>
        /// Called twice for a new score. First with no name: the profile is parked and name entry
        /// starts. Then from InjectKeyPress once a name is typed: the profile is added to every
        /// local table and all tables are rewritten to disk.
        /// </summary>
        public void SubmitProfile(HighScoreProfile Profile)
        {
            if (Profile.Name == null)
            {
                Mode = HighScoreMode.InputName;
                ToAddAfterNameEntry = Profile;
                return;
            }

            // Add profile to local highscore tables
            for (int i = 0; i < (int)ScoreTables.Max; i++)
            {
                // Whatever AddEntry returns for each table becomes that table's place shown by
                // Draw.
                OnlinePlayerPlace[i] = Tables[i].AddEntry(Profile);
            }

            // Write to file
            FileStream fileStream = new FileStream("Content/Data2.dat", FileMode.Create);
            // File layout, in enum order for each table: an Int32 entry count, then for each entry
            // its score and then its name. PopulateTestData reads an Int32 and a length-prefixed
            // string per entry, so both methods must keep the same order and types.
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            for (int i = 0; i < (int)ScoreTables.Max; i++)
            {
                binaryWriter.Write(Tables[i].HighScores.Count);
                for (int j = 0; j < Tables[i].HighScores.Count; j++)
                {
                    binaryWriter.Write(Tables[i].HighScores[j].Score);
                    binaryWriter.Write(Tables[i].HighScores[j].Name);
                }
            }
            fileStream.Close();
        }

        /// <summary>
        /// Fill highscore tables with Xml data contained in a string
        /// </summary>
        /// <param name="xml">Xml formatted string of scores</param>
        public void FillOnlineHighscores(string xml)
        {
            System.Xml.XmlDocument scoreDoc = new System.Xml.XmlDocument();
            // With no resolver, the parser fetches no external DTDs or entities named in the
            // server's XML.
            scoreDoc.XmlResolver = null;
            scoreDoc.LoadXml(xml);
            string name = null;
            int score = 0;

            //For all tables
            System.Xml.XmlNode tableNode = scoreDoc.FirstChild.FirstChild;
            do
            {
                // Each table element must start with three children in a fixed order: game id,
                // player rank, top position. The score entries follow them.
                System.Xml.XmlNode gameIDNode = tableNode.FirstChild;
                System.Xml.XmlNode playerRankNode = gameIDNode.NextSibling;
                System.Xml.XmlNode topNode = playerRankNode.NextSibling;

                string id = gameIDNode.InnerXml;
                // An id that GetTableID does not know gives ScoreTables.Max, which indexes past
                // the array and throws. Convert.ToInt32 throws on text that is not a number.
                OnlinePlayerPlace[(int)GetTableID(id)] = Convert.ToInt32(playerRankNode.InnerXml);
                OnlinePlaceTopPos[(int)GetTableID(id)] = Convert.ToInt32(topNode.InnerXml);

                //For all individual scores
                System.Xml.XmlNode scoreNode = topNode.NextSibling;
                // Being do/while loops, every table needs at least one score element and every
                // score element at least one child; otherwise the first pass dereferences null.
                do
                {
                    // The children of a score element are read by name, so name and score may come
                    // in either order. If an entry lacks one of them, the value from the previous
                    // entry is kept.
                    System.Xml.XmlNode nameScoreNode = scoreNode.FirstChild;
                    do
                    {
                        if (nameScoreNode.Name == "name")
                        {
                            name = nameScoreNode.InnerXml;                            
                        }
                        if (nameScoreNode.Name == "score")
                        {
                           score = Convert.ToInt32(nameScoreNode.InnerXml);                           
                        }
                        nameScoreNode = nameScoreNode.NextSibling;
                    }
                    while (nameScoreNode != null);
                    // The entry is added without sorting, so the online table keeps the order the
                    // server sent.
                    TablesOnline[(int)GetTableID(id)].AddEntryNoSort(name, score);
                    
                    scoreNode = scoreNode.NextSibling;
                }
                while (scoreNode != null);
                //End of score

                //Go to next node
                tableNode = tableNode.NextSibling;
            }
            while (tableNode != null);

            // Draw shows the online tables from now on, and Update keeps cycling them.
            Mode = HighScoreMode.CycleOnline;
        }

        /// <summary>
        /// Populates highscore tables with test data
        /// </summary>
        public void PopulateTestData()
        {
            //If data file not found, create first set of highscores using default entries
            if (System.IO.File.Exists("Content/Data2.dat"))
            {
                FileStream fileStream = new FileStream("Content/Data2.dat", FileMode.Open);
                BinaryReader binaryReader = new BinaryReader(fileStream);

                for (int i = 0; i < (int)ScoreTables.Max; i++) // for each entry it manages
                {
                    int Count = binaryReader.ReadInt32();
                    for (int j = 0; j < Count; j++ )
                    {
                        int Data = binaryReader.ReadInt32();
                        string Name = binaryReader.ReadString();
                        Tables[i].AddEntry(Name, Data);
                    }
                }
                fileStream.Close();
            }
            else
            {
                //Populate default data data
                Tables[(int)ScoreTables.Highscore].AddEntry("Bridafen", 100000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Lanbevex", 90000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Bridafen", 80000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Lanbevex", 70000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Bridafen", 60000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Lanbevex", 50000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Bridafen", 40000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Lanbevex", 30000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Bridafen", 20000);
                Tables[(int)ScoreTables.Highscore].AddEntry("Lanbevex", 10000);


                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Bridafen", 3);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Lanbevex", 3);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Bridafen", 2);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Lanbevex", 2);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Bridafen", 2);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Lanbevex", 1);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Bridafen", 1);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Lanbevex", 1);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Bridafen", 1);
                Tables[(int)ScoreTables.CoppersAvoided].AddEntry("Lanbevex", 1);

                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Bridafen", 15);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Lanbevex", 15);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Bridafen", 12);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Lanbevex", 12);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Bridafen", 12);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Lanbevex", 11);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Bridafen", 11);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Lanbevex", 10);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Bridafen", 8);
                Tables[(int)ScoreTables.VisitorsFooled].AddEntry("Lanbevex", 7);

                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Bridafen", 14);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Lanbevex", 14);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Bridafen", 13);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Lanbevex", 13);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Bridafen", 12);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Lanbevex", 12);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Bridafen", 11);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Lanbevex", 11);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Bridafen", 10);
                Tables[(int)ScoreTables.ZombiesReanimated].AddEntry("Lanbevex", 8);
            }
            // Runs on both paths, so every local table is sorted by its SortByScore comparer
            // before it is first drawn.
            foreach (HighScoreTable Table in Tables)
            {
                Table.HighScores.Sort(Table.SortByScore);
            }
        }

        /// <summary>
        /// In Cycle and the online and entry modes, the shown table advances every TableTimeMax ms
        /// and wraps after the last table. At about 16 ms per frame that is roughly 625 frames per
        /// table. Any other mode pins the index to the first table.
        /// </summary>
        public void Update(GameTime time)
        {
            // Cycle mode returns here, so none of the checks below run in the same call.
            if (Mode == HighScoreMode.Cycle)
            {
                TableTime += time.ElapsedGameTime.Milliseconds;                

                if (TableTime >= TableTimeMax)//Active stats for 10 seconds            
                {
                    TableTime = 0;

                    CurrentTableIndex++;
                    if (CurrentTableIndex >= (int)ScoreTables.Max)
                    {
                        CurrentTableIndex = 0;
                    }
                }
                return;
            }

            if (Mode == HighScoreMode.UploadingToServer1)
            {
                // Send runs every frame while the mode stays UploadingToServer1. If Send does not
                // change the mode itself, the mode moves on to CycleOnline. In that case the check
                // below also runs in the same call and starts the timer.
                Uploader.Send(ToAddAfterNameEntry);
                if (Mode == HighScoreMode.UploadingToServer1)
                    Mode = HighScoreMode.CycleOnline;
            }

            if (Mode == HighScoreMode.CycleOnline 
                || Mode == HighScoreMode.InputName
                || Mode == HighScoreMode.AskToUpload)
            {
                TableTime += time.ElapsedGameTime.Milliseconds;

                if (TableTime >= TableTimeMax)//Active stats for 10 seconds            
                {
                    TableTime = 0;

                    CurrentTableIndex++;
                    if (CurrentTableIndex >= (int)ScoreTables.Max)
                    {
                        CurrentTableIndex = 0;
                    }
                }
                return;
            }

            // Reached in any mode the branches above leave alone, such as UploadingToServer2; the
            // first table is held.
            CurrentTableIndex = 0;
        }

        /// <summary>
        /// Every mode except CycleOnline draws the local table, passing 1 as the last argument;
        /// CycleOnline draws the online table with its top position. Prompts are centred by
        /// subtracting half the text width from half the screen width: on a 1280-wide screen, a
        /// 400-pixel prompt starts at x = 440, 100 px above the bottom.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            // CurrentTableIndex must stay below ScoreTables.Max, which Update keeps true when it
            // wraps.
            HighScoreTable CurrentTable = Tables[CurrentTableIndex];

            if (Mode == HighScoreMode.AskToUpload)
            {
                CurrentTable.Draw(
                    batch, HighScoreFont, TitleFont,
                    Device, 
                    OnlinePlayerPlace[CurrentTableIndex],
                    1);

                batch.DrawString(HighScoreFont, "Upload scores to online scoreboard? Y / N",
                    new Vector2(Engine.Get().ScreenWidth / 2f - HighScoreFont.MeasureString("Upload scores to online scoreboard? Y / N").X / 2,
                        Engine.Get().ScreenHeight - 100), Color.White);
            }

            if (Mode == HighScoreMode.Cycle)
            {
                CurrentTable.Draw(
                    batch, HighScoreFont, TitleFont, 
                    Device, 
                    OnlinePlayerPlace[CurrentTableIndex],
                    1);
            }

            if (Mode == HighScoreMode.UploadingToServer1)
            {
                CurrentTable.Draw(
                    batch, HighScoreFont, TitleFont,
                    Device,
                    OnlinePlayerPlace[CurrentTableIndex],
                    1);

                batch.DrawString(HighScoreFont, "Uploading, please wait!",
                    new Vector2(Engine.Get().ScreenWidth / 2f - HighScoreFont.MeasureString("Uploading, please wait!").X / 2,
                        Engine.Get().ScreenHeight - 100), Color.White);
            }

            if (Mode == HighScoreMode.UploadingToServer2)
            {
                CurrentTable.Draw(
                    batch, HighScoreFont, TitleFont,
                    Device,
                    OnlinePlayerPlace[CurrentTableIndex],
                    1);

                batch.DrawString(HighScoreFont, "Uploading, please wait!",
                    new Vector2(Engine.Get().ScreenWidth / 2f - HighScoreFont.MeasureString("Uploading, please wait!").X / 2,
                        Engine.Get().ScreenHeight - 100), Color.White);
            }

            if (Mode == HighScoreMode.CycleOnline)
            {
                HighScoreTable OnlineTable = TablesOnline[CurrentTableIndex];

                // Set on each draw so the online table knows it is being shown as online.
                OnlineTable.Online = true;

                OnlineTable.Draw(
                    batch, HighScoreFont, TitleFont, 
                    Device, 
                    OnlinePlayerPlace[CurrentTableIndex],
                    OnlinePlaceTopPos[CurrentTableIndex]);
            }

            if (Mode == HighScoreMode.InputName)
            {
                CurrentTable.Draw(
                    batch, HighScoreFont, TitleFont, 
                    Device, 
                    OnlinePlayerPlace[CurrentTableIndex],
                    1);

                batch.DrawString(HighScoreFont, "Enter Name!",
                    new Vector2(Engine.Get().ScreenWidth / 2f - HighScoreFont.MeasureString("Enter Name!").X / 2,
                        Engine.Get().ScreenHeight - 100), Color.Gray);

                // Name stays null until the first printable character is typed, so nothing is
                // drawn before that. The name is drawn at a fixed x of 256, 64 px above the
                // bottom.
                if (ToAddAfterNameEntry.Name != null)
                {
                    batch.DrawString(TitleFont, ToAddAfterNameEntry.Name,
                        new Vector2(256, Engine.Get().ScreenHeight - 64), Color.White);
                }                                                
            }            
        }

        /// <summary>
        /// Receives typed characters. Only codes 32 to 126 (printable ASCII) pass, so Enter and
        /// Backspace arrive through InjectKeyPress instead.
        /// </summary>
        public void InjectCharacter(char Character)
        {
            if (Character < 32 || Character > 126)
                return;//Unprintable characters

            // A parked profile's null name becomes empty on the first printable key, so Name can
            // be appended to and Draw starts showing it.
            if (ToAddAfterNameEntry != null && ToAddAfterNameEntry.Name == null)
            {
                ToAddAfterNameEntry.Name = "";
            }

            if (Mode == HighScoreMode.InputName)
            {
                // Appends in name-entry mode only; typed letters are never added to a name outside
                // it.
                ToAddAfterNameEntry.Name += Character;
            }

            // Only y or n, in either case, answer the upload prompt; other characters are ignored.
            // Y makes a new uploader, which Update drives next frame; N returns to cycling the
            // local tables.
            if (Mode == HighScoreMode.AskToUpload)
            {
                if (Character == 'y' || Character == 'Y')
                {
                    Uploader = new HighScoreUploader();
                    Mode = HighScoreMode.UploadingToServer1;
                }
                else if (Character == 'n' || Character == 'N')
                {
                    Mode = HighScoreMode.Cycle;
                }
            }
        }

        /// <summary>
        /// Receives non-character keys. Backspace drops the last character of a non-empty pending
        /// name; Enter confirms the name.
        /// </summary>
        public void InjectKeyPress(Keys Key)
        {
            if (Key == Keys.Back)//Backspace
            {
                if (ToAddAfterNameEntry != null && ToAddAfterNameEntry.Name != null && ToAddAfterNameEntry.Name.Length > 0)
                {
                    ToAddAfterNameEntry.Name = ToAddAfterNameEntry.Name.Substring(0, ToAddAfterNameEntry.Name.Length - 1);
                }
            }

            if (Key == Keys.Enter)
            {
                if (ToAddAfterNameEntry != null && ToAddAfterNameEntry.Name != null && ToAddAfterNameEntry.Name.Length > 0)
                {
                    if (Mode == HighScoreMode.InputName)
                    {
                        // The profile now has a name, so SubmitProfile saves it rather than
                        // starting name entry again; the mode is then set to the upload prompt.
                        SubmitProfile(ToAddAfterNameEntry);
                        Mode = HighScoreMode.AskToUpload;
                    }
                }
            }
        }

        /// <summary>
        /// Key releases are ignored; the empty body only fulfils the IInputReceiver interface.
        /// </summary>
        public void InjectKeyRelease(Keys Key)
        {
            ;
        }
    }
}
