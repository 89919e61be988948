/*
 * Posts a profile's name and each of its table scores to a scores service. The reply is handed to
 * HighScoreManager to fill the online tables, and a failed post switches the manager to Cycle mode
 * instead.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Web;
namespace Carrion
{
    public class HighScoreUploader
    {
        public HighScoreUploader()
        {
        }
        public void Send(HighScoreProfile profile)
        {
            int k = 1;
            PostSubmitter request = new PostSubmitter();
            request.Url = "http://scores.example/Carrion/HighScores.php";

            //populate form
            request.PostItems.Add("mode", "submit");
            request.PostItems.Add("name", profile.Name);
            string scorenumb;
            // Fields are numbered from 1. A profile with two tables sends table1, score1, table2
            // and score2.
            foreach (string s in profile.ScoreMap.Keys)
            {
                scorenumb = Convert.ToString(k);
                request.PostItems.Add("table" + scorenumb, s);
                request.PostItems.Add("score" + scorenumb, Convert.ToString(profile.GetScore(s)));
                k += 1;
            }
            request.Type = PostSubmitter.PostTypeEnum.Post;
            //submit and fill the online tables
            string result = null;
            try{
                result = request.Post();
            } catch (Exception) {
                HighScoreManager.Manager.Mode = HighScoreMode.Cycle;
                return;
            }

            HighScoreManager.Manager.FillOnlineHighscores(result);
        }
        public void Update(GameTime gameTime)
        {
        }
    }
}
