// Plain stand-in for Unity's WWW: file: addresses read the file; http(s) addresses are fetched with
// HttpClient only when the host is this machine (127.0.0.1, or a name the hosts file points there);
// usable as a coroutine yield. LoadFromCacheOrDownload keeps bundles in Caching's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public const string DuplicateBundleError = "Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle.";

		volatile bool done;
		byte[] data = new byte[0];
		string mError;
		AssetBundle mBundle;
		bool bundleMade;
		readonly int cacheVersion = -1;
		readonly uint crc;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Start(postData, headers);
		}
		WWW(string url, int version, uint crc)
		{
			this.url = url;
			cacheVersion = version;
			this.crc = crc;
			string cached = Caching.FileFor(url, version);
			if (File.Exists(cached)) Finish(File.ReadAllBytes(cached), null);
			else Start(null, null);
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress here jumps from 0 straight to 1 on completion, unlike Unity's WWW, which
		/// reports fractions while the download runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public override bool keepWaiting { get { return !done; } }
		/// <summary>Null on success; else what went wrong, as Unity words it ("404 Not Found", "Couldn't open file ...").</summary>
		public string error { get { return done ? mError : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text
		{
			get
			{
				if (!done) return "";
				bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
			}
		}

		/// <summary>A new texture made from the downloaded image (a small blank one if the data is not an image).</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
				tex.LoadImage(bytes);
				return tex;
			}
		}

		/// <summary>The asset bundle in the downloaded data (made once); null if the data is no bundle.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || mError != null) return null;
				if (!bundleMade)
				{
					bundleMade = true;
					mBundle = AssetBundle.FromData(data, url);
				}
				return mBundle;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version, crc); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		public void Dispose() { data = new byte[0]; mBundle = null; }

		void Start(byte[] postData, Dictionary<string, string> requestHeaders)
		{
			if (string.IsNullOrEmpty(url)) { Finish(new byte[0], "Empty URL"); return; }
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) && !File.Exists(url)) { Finish(new byte[0], "Malformed URL: " + url); return; }
			if (uri == null || uri.IsFile || url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("/"))
			{
				string path = FilePath(url);
				if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
				else Finish(new byte[0], "Couldn't open file " + path);
				return;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https") { Finish(new byte[0], "Unsupported URL: " + url); return; }
			Task.Run(() => Fetch(uri, postData, requestHeaders));
		}

		/// <summary>The local path of a file: address (any number of slashes after "file:").</summary>
		static string FilePath(string address)
		{
			string path = address;
			if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) path = "/" + path.Substring(5).TrimStart('/');
			if (!File.Exists(path) && path.Contains('%')) path = Uri.UnescapeDataString(path);
			return path;
		}

		async Task Fetch(Uri uri, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				IPAddress[] addresses = uri.IsLoopback ? new[] { IPAddress.Loopback } : await Dns.GetHostAddressesAsync(uri.DnsSafeHost);
				// This stub only fetches a host whose every resolved address is a loopback
				// address, and otherwise ends with a resolve error, unlike Unity's WWW, which
				// reaches any host.
				if (addresses.Length == 0 || !addresses.All(IPAddress.IsLoopback))
				{
					Finish(new byte[0], "Couldn't resolve host name: " + uri.Host + " (only this machine is reached)");
					return;
				}
				using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (requestHeaders != null)
						foreach (var h in requestHeaders)
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage response = await http.SendAsync(request))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync();
						var got = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						// The response headers are gathered here, but this stub exposes no
						// responseHeaders property, unlike Unity's WWW, which offers them there
						// with upper-cased names and the status line under STATUS.
						foreach (var h in response.Headers.Concat(response.Content.Headers)) got[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						got["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
					}
				}
			}
			catch (Exception e)
			{
				Finish(new byte[0], e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message);
			}
		}

		void Finish(byte[] body, string failure)
		{
			data = body ?? new byte[0];
			if (failure == null && cacheVersion >= 0)
				failure = CheckBundle();
			mError = failure;
			done = true;
		}

		/// <summary>For LoadFromCacheOrDownload: the checksum, the bundle loaded twice, and keeping the download in the cache.</summary>
		string CheckBundle()
		{
			if (crc != 0u)
			{
				uint got = AssetBundle.Crc32(data);
				if (got != crc) return "CRC Mismatch. Provided " + crc + ", calculated " + got + " from data. Will not load AssetBundle '" + url + "'";
			}
			if (AssetBundle.IsLoaded(url)) return DuplicateBundleError;
			string cached = Caching.FileFor(url, cacheVersion);
			if (!File.Exists(cached)) File.WriteAllBytes(cached, data);
			return null;
		}
	}
}
