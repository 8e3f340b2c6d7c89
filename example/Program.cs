/*
 * Collects download addresses and fetches each one into the current directory. YouTube files found
 * in a page file's lines come first, then any addresses given as further arguments. The Apple
 * trailer translation runs over the whole list before any download starts.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;

using Support.Network ;

namespace WebRip.Example
{
	public class Program
	{
		public static void Main(string[] args)
		{
			if( 0 == args.Length )
			{
				Console.WriteLine("Usage: WebRipExample PAGEFILE [ADDRESS ...]");
				return;
			}

			List<URLFile> listFiles = new List<URLFile>();
			foreach( string sLine in File.ReadAllLines(args[0]) )
			{
				YouTube.GetYouTubeFiles(listFiles, sLine);
			}

			// Arguments from index 1 on are addresses; GetURLFile gives null for one that isn't
			// well-formed and absolute, so it is reported and skipped.
			for( int i = 1; i < args.Length; i++ )
			{
				URLFile uf = URLFile.GetURLFile(args[i], false);
				if( null == uf )
				{
					Console.WriteLine(args[i] + ": not a valid address");
					continue;
				}
				listFiles.Add(uf);
			}

			AppleTrailers.TranslateAppleTrailerPaths(listFiles);

			foreach( URLFile uf in listFiles )
			{
				// Overwrite is false here, so an address whose file already exists counts as saved
				// without being fetched again.
				if( uf.DownloadWriteFile() )
				{
					Console.WriteLine(uf.URL + " saved to " + uf.FilePath);
				}
				else
				{
					Console.WriteLine(uf.URL + " failed");
				}
			}
		}
	}
}
