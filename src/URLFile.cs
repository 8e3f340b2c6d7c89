using System ;
using System.IO ;
using System.Net ;

namespace Support.Network
{
	/// <summary>
	/// An address taken from page source and the local file it is downloaded to.
	/// </summary>
	public class URLFile
	{
		private string		m_sURL = String.Empty ;
		private string		m_sFilePath = String.Empty ;
		private bool		m_bOverwrite = false ;

		private URLFile() {}

		public static URLFile GetURLFile(string sURL, bool bOverwrite)
		{
			return GetURLFile(sURL, String.Empty, bOverwrite);
		}

		/// <summary>
		/// Null when the address isn't a well-formed absolute one. Without sFileName the local
		/// name is the address's text after its last '/'.
		/// </summary>
		public static URLFile GetURLFile(string sURL, string sFileName, bool bOverwrite)
		{
			sURL = WebUtils.TranslateAddressString(sURL);
			if( !Uri.IsWellFormedUriString(sURL, UriKind.Absolute) )
			{
				return null;
			}

			if( String.IsNullOrEmpty(sFileName) )
			{
				sFileName = sURL.Substring(sURL.LastIndexOf('/') + 1);
			}

			URLFile uf = new URLFile();
			uf.m_sURL = sURL;
			uf.m_sFilePath = Path.Combine(Directory.GetCurrentDirectory(), WebUtils.DOSifyString(sFileName, 255));
			uf.m_bOverwrite = bOverwrite;
			return uf;
		}

		/// <summary>
		/// Downloads URL to FilePath; an existing file is kept unless overwriting was asked for.
		/// </summary>
		public bool DownloadWriteFile()
		{
			if( !m_bOverwrite && File.Exists(m_sFilePath) )
			{
				return true;
			}

			try
			{
				using( WebClient wc = new WebClient() )
				{
					wc.DownloadFile(m_sURL, m_sFilePath);
				}
			}
			catch( WebException )
			{
				return false;
			}
			return true;
		}

		public string	URL
		{
			get { return m_sURL ; }
		}
		public string	FilePath
		{
			get { return m_sFilePath ; }
		}
	}
}
