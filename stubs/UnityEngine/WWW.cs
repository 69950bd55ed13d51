// Stand-in for Unity's WWW, WWWForm and WaitForSeconds; WWW is built on System.Net.WebClient.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		readonly string url;
		byte[] bytes;
		string failure;
		volatile bool done;

		public WWW(string url) : this(url, null)
		{
		}

		// GETs the url, or POSTs the form to it.
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			WebClient client = new WebClient();
			if (form == null) {
				client.DownloadDataCompleted += (s, e) => Finish(e.Error, e.Error == null ? e.Result : null);
				client.DownloadDataAsync(new Uri(url));
			} else {
				client.UploadValuesCompleted += (s, e) => Finish(e.Error, e.Error == null ? e.Result : null);
				client.UploadValuesAsync(new Uri(url), "POST", form.fields);
			}
		}

		public bool isDone { get { return done; } }
		public string error { get { return failure; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(0, 0);
				t.name = Path.GetFileName(new Uri(url).LocalPath);
				t.LoadImage(bytes);
				return t;
			}
		}

		void Finish(Exception e, byte[] result)
		{
			HttpWebResponse response = e is WebException ? ((WebException)e).Response as HttpWebResponse : null;
			if (response != null) {
				failure = (int)response.StatusCode + " " + response.StatusDescription;
			} else if (e != null) {
				failure = e.Message;
			}
			bytes = result;
			done = true;
		}
	}

	public class WWWForm
	{
		internal readonly NameValueCollection fields = new NameValueCollection();

		public void AddField(string fieldName, string value)
		{
			fields.Add(fieldName, value);
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
