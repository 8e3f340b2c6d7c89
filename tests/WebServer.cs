/*
 * Test collection fixture that serves canned pages over local HTTP. It starts an HttpListener on a
 * free port and runs a background loop that answers each request from Pages. It then makes that
 * listener the default web proxy, so requests for any http address reach it. It also moves the
 * current directory into a fresh temporary directory, and Dispose undoes both steps.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Net ;
using System.Net.Sockets ;
using System.Threading ;

using Xunit ;

namespace WebRip.Tests
{
	/// <summary>
	/// The proxy for its collection's tests: answers each address from Pages, else 404. The
	/// tests run in a temporary current directory.
	/// </summary>
	public class WebServer : IDisposable
	{
		/// <summary>
		/// Keys are whole addresses, compared with each request's raw URL.
		/// </summary>
		public Dictionary<string, byte[]>	Pages = new Dictionary<string, byte[]>();
		private HttpListener		m_listener = new HttpListener();
		private string				m_sOldDir = Directory.GetCurrentDirectory();
		private string				m_sTempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public WebServer()
		{
			// Port 0 makes the system choose a free port; the listener is stopped so that
			// HttpListener can bind to it.
			TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int nPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();

			// The wildcard host accepts requests that name any host, such as files.test.
			m_listener.Prefixes.Add("http://*:" + nPort + "/");
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			// Every WebClient that uses the default proxy sends its requests to this listener.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + nPort + "/");
			Directory.SetCurrentDirectory(Directory.CreateDirectory(m_sTempDir).FullName);
		}

		private void Serve()
		{
			while( m_listener.IsListening )
			{
				HttpListenerContext ctx;
				try
				{
					ctx = m_listener.GetContext();
				}
				catch( Exception )
				{
					return;		// Closed at the end of the run
				}
				byte[] arrayBytes;
				if( Pages.TryGetValue(ctx.Request.RawUrl, out arrayBytes) )
				{
					ctx.Response.OutputStream.Write(arrayBytes, 0, arrayBytes.Length);
				}
				else
				{
					// Missing pages get a 404 and no body, so a WebClient download throws
					// WebException.
					ctx.Response.StatusCode = 404;
				}
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			// Closing makes GetContext throw, which ends the Serve loop.
			m_listener.Close();
			Directory.SetCurrentDirectory(m_sOldDir);
			Directory.Delete(m_sTempDir, true);
		}
	}

	/// <summary>
	/// Classes marked Collection("Web") share one WebServer and do not run in parallel with each
	/// other.
	/// </summary>
	[CollectionDefinition("Web")]
	public class WebCollection : ICollectionFixture<WebServer> {}
}
