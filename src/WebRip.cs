/*
 * Finds downloadable video addresses in web page text and rewrites trailer download addresses. A
 * line holding an embedded youtube.com/v/ link makes YouTube fetch that video's watch page, then
 * scan the saved page for its title and its video_id and t values, which become a get_video
 * address saved under a title-based .flv name. AppleTrailers swaps qualifying movies.apple.com
 * entries in a list for an altered address. URL_Cookie holds the four fields of a cookie, and
 * WebUtils escapes addresses and shortens names.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Net ;
using System.Text.RegularExpressions ;
using System.Windows.Forms ;

using Support.Network ;

namespace WebRip
{
	public class YouTube
	{
		private const string STR_YOUTUBE = "http://www.youtube.com/get_video?" ;
		private const string YOUTUBE_WATCH = "http://www.youtube.com/watch?v=" ;
		private const string VID_ID_AMPEQ = "&video_id=" ;
		private const string T_ID_AMPEQ= "&t=" ;

		private YouTube() {}

		/// <summary>
		/// Group 5 is the text after "youtube.com/v/" up to the first &amp; or quote, so
		/// "…youtube.com/v/abc123&amp;hl=en" gives "abc123"; the greedy first group makes the last
		/// such link on a line win.
		/// </summary>
		private static Regex zRegYouTube = new Regex("(.*)(http://)(.*)(youtube.com/v/)(.*?)([&\"])(.*)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Only a title that opens and closes on one line is found.
		/// </summary>
		private static Regex zRegTitle = new Regex("(.*)(<title>)(.+?)(</title>)(.*)", RegexOptions.IgnoreCase);

		/// <summary>
		/// The value must be followed by another &amp;, so "&amp;video_id=X&amp;t=Y&amp;" gives X,
		/// while a value ending the line gives no match.
		/// </summary>
		private static Regex zRegVidID = new Regex("(.*)(&video_id=)(.*?)(&)(.*)", RegexOptions.IgnoreCase);
		private static Regex zRegTID= new Regex("(.*)(&t=)(.*?)(&)(.*)", RegexOptions.IgnoreCase);

		public static void GetYouTubeFiles(List<URLFile> listFiles, string sLine)
		{
			// A cheap substring test rejects most lines before the regex runs.
			if( -1 == sLine.IndexOf("youtube.com/v/", StringComparison.CurrentCultureIgnoreCase) )
			{
				return;
			}

			if( zRegYouTube.IsMatch(sLine) )
			{
				// Need a new URLFile for the appropriate web page
				Match m = zRegYouTube.Match(sLine);
				URLFile	ufShell = URLFile.GetURLFile(YOUTUBE_WATCH + m.Groups[5], false);
				if( null != ufShell )
				{
					if( ufShell.DownloadWriteFile() )
					{
						// The page is read back from disk, and only after DownloadWriteFile
						// reports success.
						string[] arrayWeb = File.ReadAllLines( ufShell.FilePath );
						ScanArrayForYouTubeFiles(listFiles, arrayWeb);
					}
				}
			}
			return;
		}

		public static void ScanArrayForYouTubeFiles(List<URLFile> listFiles, string[] arrayLines)
		{
			string sTitle = String.Empty;
			Match m = null;
			foreach( string sLine in arrayLines )
			{
				// The title is set once, from the first matching line; lines before it are
				// translated with an empty title.
				if( String.IsNullOrEmpty(sTitle) && zRegTitle.IsMatch(sLine) )
				{
					m = zRegTitle.Match(sLine);
					sTitle = m.Groups[3].ToString();
				}

				if( TranslateYouTubeFile(listFiles, sLine, sTitle) )
				{
					// Only the first video found on a page is added.
					break;			// Stop looking once the file is found
				}
			}
		}

		public static bool TranslateYouTubeFile(List<URLFile> listFiles, string sLine, string sTitle)
		{
			// Both parameters must sit on the same line.
			if( -1 == sLine.IndexOf(VID_ID_AMPEQ, StringComparison.CurrentCultureIgnoreCase) || 
				-1 == sLine.IndexOf(T_ID_AMPEQ, StringComparison.CurrentCultureIgnoreCase) )
			{
				return false;
			}

			Match m = null;			// Shared match object
			string sVidID = null;
			string sTID = null;

			if( zRegVidID.IsMatch(sLine) )
			{
				m = zRegVidID.Match(sLine);
				sVidID = m.Groups[3].ToString();
			}
			if( zRegTID.IsMatch(sLine) )
			{
				m = zRegTID.Match(sLine);
				sTID = m.Groups[3].ToString();
			}

			if( (null != sVidID) && (null != sTID) )
			{
				// Need a new URLFile for the appropriate web page
				URLFile uf = URLFile.GetURLFile(STR_YOUTUBE + VID_ID_AMPEQ + sVidID + T_ID_AMPEQ + sTID, FileNameFromTitle(sTitle) + ".flv", false);
				if( uf != null )
				{
					listFiles.Add(uf);
					return true;
				}
			}

			return false ;	// Not an exact match to filters found
		}

		private static string FileNameFromTitle(string sTitle)
		{
			if( null == sTitle )
			{
				return String.Empty;
			}
			foreach( char cInvalid in Path.GetInvalidFileNameChars() )
			{
				sTitle = sTitle.Replace(cInvalid, '_');
			}
			return sTitle;
		}
	}			// End class YouTube


   public class AppleTrailers
   {
      private AppleTrailers() {}
		
      /// <summary>
      /// "…/trailer_480p.mov" splits into "…/trailer", "_", "480", "p.mov" and is rebuilt as
      /// "…/trailer_h480p.mov"; with no digits "_p.mov" becomes "_hp.mov".
      /// </summary>
      private static Regex	s_regAppleTrailerPath = new Regex(@"(.*)(_)(\d+)?(p.mov)", RegexOptions.IgnoreCase);
				
      public static void TranslateAppleTrailerPaths(List<URLFile> listFiles)
		{
			// Changes are gathered apart because altering listFiles inside its foreach would
			// throw; replacements end up at the list's end.
			List<URLFile> listRemove = new List<URLFile>();
			List<URLFile> listNew = new List<URLFile>();

			foreach( URLFile uf in listFiles )
			{
				if( uf.URL.StartsWith("http://movies.apple.com/", StringComparison.CurrentCultureIgnoreCase) && s_regAppleTrailerPath.IsMatch(uf.URL) )
				{
					Match m = s_regAppleTrailerPath.Match(uf.URL);
					URLFile ufNew = URLFile.GetURLFile(m.Groups[1].ToString()+m.Groups[2].ToString()+"h"+m.Groups[3].ToString()+m.Groups[4].ToString(), false);
					if( ufNew != null )
					{
						listNew.Add(ufNew);
						listRemove.Add(uf);
					}
				}
			}

			foreach( URLFile uf in listRemove )
				listFiles.Remove(uf);

			listFiles.AddRange(listNew);
		}
   }

	public class URL_Cookie
	{
		private string		m_sName = String.Empty;
		private string		m_sValue =String.Empty ;
		private string		m_sPath = "/";
		private string		m_sDomain = String.Empty ;

		public URL_Cookie()
		{
		}

		/// <summary>
		/// All four fields must be non-empty; Path starts as "/".
		/// </summary>
		public bool IsValid()
		{
			bool	bValidData = true ;
			bValidData &= (0 < m_sName.Length) ;
			bValidData &= (0 < m_sValue.Length) ;
			bValidData &= (0 < m_sPath.Length) ;
			bValidData &= (0 < m_sDomain.Length) ;
			return bValidData ;
		}

		public Cookie GetCookie()
		{
			return new Cookie(m_sName, m_sValue, m_sPath, m_sDomain);		
		}

		public override string ToString()
		{
			return "[N:" + m_sName + "][V:" + m_sValue + "][P:" + m_sPath+ "][D:" + m_sDomain + "]" ;
		}

		public string	Name
		{
			get { return m_sName ; }
			set { m_sName = value ; }
		}
		public string	Value
		{
			get { return m_sValue ; }
			set { m_sValue = value ; }
		}
		public string	Path
		{
			get { return m_sPath ; }
			set { m_sPath = value ; }
		}
		public string	Domain
		{
			get { return m_sDomain ; }
			set { m_sDomain = value ; }
		}
	}
}

namespace Support.Network
{
	public class WebUtils
	{
		private WebUtils() {}

		public static string TranslateAddressString(string sInput)
		{
			// Only spaces and "&amp;" are translated.
			sInput = sInput.Replace(@" ", @"%20");
			sInput = sInput.Replace(@"&amp;", @"&");
			return sInput;
		}

		/// <summary>
		/// ':', '*', '?', '"', '<', '>' and '|'
		/// </summary>
		private static char[]  s_arrayNonDosChars = { ':', '*', '?', '\"', '<', '>', '|' };
		private const char m_cNonDosReplace = '_' ;

		public static string DOSifyString(string sInput, int nMax)
		{
			foreach( Char cNonDos in s_arrayNonDosChars )
			{
				sInput = sInput.Replace(cNonDos, m_cNonDosReplace );
			}

			// For nMax 10, "longfilename.txt" keeps ".txt" and cuts the name to 6 chars, giving
			// "longfi.txt"; any folder part is dropped. A name ending in "/" is cut to nMax-1
			// chars plus "/", and an extension of nMax or more chars forces a plain cut.
			if( nMax < sInput.Length )
			{
				if( sInput.EndsWith(@"/") == false )
				{
					string	strExt = Path.GetExtension( sInput ) ;
					string	strName = Path.GetFileNameWithoutExtension( sInput );
					if( nMax > strExt.Length )
					{
						sInput = (strName.Substring(0, Math.Min(strName.Length,nMax - strExt.Length)) + strExt);
					}
					else
					{
						sInput = sInput.Substring(0, nMax);
					}
				}
				else
				{
					sInput = sInput.Substring(0, nMax - 1) + @"/" ;
				}
			}
			return sInput ;
		}
	}
}
