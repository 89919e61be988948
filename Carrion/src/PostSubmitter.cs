/*
 * Joins PostItems into one url-encoded key=value string and sends it to Url, either after "?" for
 * Get or as a UTF-8 form body for Post. It then blocks until the whole reply has been read as a
 * string.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Carrion
{
    /// <summary>
    /// Sends PostItems to Url as a url-encoded form (Post) or query string (Get) and returns the reply.
    /// </summary>
    public class PostSubmitter
    {
        public enum PostTypeEnum
        {
            Get,
            Post
        }

        public string Url;
        public NameValueCollection PostItems = new NameValueCollection();
        public PostTypeEnum Type = PostTypeEnum.Post;

        public string Post()
        {
            StringBuilder Data = new StringBuilder();
            foreach (string Key in PostItems.Keys)
            {
                if (Data.Length > 0)
                    Data.Append("&");
                // Keys and values are each encoded, and pairs are joined with "&". A key added
                // several times yields one pair whose value is the comma-joined list from the
                // NameValueCollection indexer.
                Data.Append(HttpUtility.UrlEncode(Key) + "=" + HttpUtility.UrlEncode(PostItems[Key]));
            }

            HttpWebRequest Request;
            if (Type == PostTypeEnum.Get)
            {
                // Data is already encoded, so it is appended as is. With no PostItems the URL ends
                // in "?" and a Post body is zero bytes.
                Request = (HttpWebRequest)WebRequest.Create(Url + "?" + Data);
            }
            else
            {
                byte[] Bytes = Encoding.UTF8.GetBytes(Data.ToString());
                Request = (HttpWebRequest)WebRequest.Create(Url);
                Request.Method = "POST";
                Request.ContentType = "application/x-www-form-urlencoded";
                Request.ContentLength = Bytes.Length;
                using (Stream Body = Request.GetRequestStream())
                    Body.Write(Bytes, 0, Bytes.Length);
            }

            using (WebResponse Response = Request.GetResponse())
            using (StreamReader Reader = new StreamReader(Response.GetResponseStream()))
                return Reader.ReadToEnd();
        }
    }
}
