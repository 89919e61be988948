/*
 * Holds a named player's scores, keyed by table ID string. The ScoreTables overloads convert the
 * table through HighScoreManager.Manager.GetTableIDString, so both forms read and write the same
 * entries.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using System.IO.Compression;
using System.Xml.Serialization;
using RallaNo;
using Microsoft.Xna.Framework.Graphics;
namespace Carrion
{
    public class HighScoreProfile
    {
        public Dictionary<string,int> ScoreMap = new Dictionary<string,int>();
        public string Name;
        public void SetScore(string table, int score)
        {
            // This overwrites unconditionally, so a lower score replaces a higher one.
            ScoreMap[table] = score;
        }
        public void SetScore(ScoreTables table, int score)
        {
            ScoreMap[HighScoreManager.Manager.GetTableIDString(table)] = score;
        }
        public int GetScore(string table)
        {
            // A missing table reads as 0, so it looks the same as a stored zero.
            if (ScoreMap.ContainsKey(table))
                return ScoreMap[table];
            else
                return 0;
        }
        public int GetScore(ScoreTables table)
        {
            if (ScoreMap.ContainsKey(HighScoreManager.Manager.GetTableIDString(table)))
                return ScoreMap[HighScoreManager.Manager.GetTableIDString(table)];
            else
                return 0;
        }
    }
}
