/*
 * Keeps one named score table for a ScoreTables value. Entries are added with or without
 * re-sorting, and the place of the new entry is reported. Draw renders the first ten rows,
 * optionally ranked and with the player's row highlighted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using System.IO.Compression;
using System.Xml.Serialization;
using RallaNo;
using Microsoft.Xna.Framework.Graphics;
namespace Carrion
{
    public class HighScoreEntry
    {
        public string Name;
        public int Score;
        public HighScoreEntry(string name, int score)
        {
            Name = name;
            Score = score;
        }
    }
    public class HighScoreTable
    {
        public List<HighScoreEntry> HighScores = new List<HighScoreEntry>();
        public bool Online = false;
        public string Name;
        ScoreTables Table;
        public HighScoreTable(ScoreTables table, string displayname)
        {
            Name = displayname;
            Table = table;
        }
        /// <summary>
        /// Reads the profile's score for this table, using the table's ID string as the key.
        /// </summary>
        public int AddEntry(HighScoreProfile highScoreProfile)
        {
            return AddEntry(highScoreProfile.Name,
                highScoreProfile.GetScore(HighScoreManager.Manager.GetTableIDString(Table)));
        }
        public int AddEntryNoSort(HighScoreProfile highScoreProfile)
        {
            return AddEntryNoSort(highScoreProfile.Name,
                highScoreProfile.GetScore(HighScoreManager.Manager.GetTableIDString(Table)));
        }
        /// <summary>
        /// Sorts after adding and returns the 1-based place of the first entry with this name and
        /// score. Example: 900 and 500, then adding 700, gives place 2.
        /// </summary>
        public int AddEntry(string name, int score)
        {
            HighScores.Add(new HighScoreEntry(name, score));
            HighScores.Sort(new Comparison<HighScoreEntry>(SortByScore));
            int Place = 1;
            foreach (HighScoreEntry entry in HighScores)
            {
                if (entry.Name == name && entry.Score == score)
                    return Place;
                Place++;
            }
            return  Place;
        }
        /// <summary>
        /// Unlike AddEntry, returns a 0-based index. That index belongs to the first matching
        /// entry, which may be an earlier duplicate.
        /// </summary>
        public int AddEntryNoSort(string name, int score)
        {
            HighScores.Add(new HighScoreEntry(name, score));
            int Place = 0;
            foreach (HighScoreEntry entry in HighScores)
            {
                if (entry.Name == name && entry.Score == score)
                    return Place;
                Place++;
            }
            return Place;
        }
        /// <summary>
        /// Orders by score, highest first, and breaks ties by name ascending.
        /// </summary>
        public int SortByScore(HighScoreEntry a, HighScoreEntry b)
        {
            if (a.Score > b.Score)
                return -1;
            if (b.Score > a.Score)
                return 1;
            return a.Name.CompareTo(b.Name);
        }
        public void Draw(SpriteBatch batch, SpriteFont font, SpriteFont titleFont, GraphicsDevice device, int PlayerPlace, int TotalPlace)
        {
            // The widest score among the first ten rows sets RightDot, so scores sit around a
            // fixed column.
            float MaxNumbWidth = 0;
            float LeftSide = 0;
            float YPos = 80f;
            int NumToShow = 0;
            foreach(HighScoreEntry p in HighScores)
            {
                if (font.MeasureString(Convert.ToString(p.Score)).X > MaxNumbWidth)
                    MaxNumbWidth = font.MeasureString(Convert.ToString(p.Score)).X;
                NumToShow++;
                if (NumToShow == 10)
                    break;
            }
            string Split = "   ";
            float SplitWidth = font.MeasureString(Split).X;
            float RightDot = MaxNumbWidth/2f;
            LeftSide = (Engine.Get().ScreenWidth / 2f);
            float HalfScreen = (Engine.Get().ScreenWidth / 2f);
            float TitleWidth = titleFont.MeasureString(Name).X;
            HalfScreen -= TitleWidth / 2;
            batch.DrawString(titleFont, Name, new Vector2(HalfScreen, 25), Color.White);
            int Places = 0;
            // LocalPlace keeps the starting rank before zero is bumped to 1. The highlighted row
            // index is PlayerPlace minus that rank. Example: starting rank 11 and PlayerPlace 14
            // highlight row 3, labelled "14.".
            int LocalPlace = TotalPlace;
            if (TotalPlace == 0)
                TotalPlace += 1;
            foreach (HighScoreEntry p in HighScores)
            {
                Color itemcolour = Color.Gray;
                if (Places == PlayerPlace - LocalPlace)
                    itemcolour = Color.White;
                if (Online)
                    batch.DrawString(font, Convert.ToString(TotalPlace++) + ". " + p.Name, new Vector2(LeftSide - 160f, YPos), itemcolour);
                else
                    batch.DrawString(font, p.Name, new Vector2(LeftSide - 160f, YPos), itemcolour);
                batch.DrawString(font, Convert.ToString(p.Score), new Vector2(LeftSide + 130f - RightDot, YPos), itemcolour);

                // Row spacing is the font's line height plus 2 pixels.
                YPos += font.MeasureString("Test").Y + 2;
                Places++;
                if (Places == 10)
                    break;
            }
        }
    }
}
