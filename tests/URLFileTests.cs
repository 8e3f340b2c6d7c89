/*
 * Tests URLFile against the shared WebServer fixture: how the local name is derived, a download,
 * keeping or overwriting an existing file, and the null and false failure results.
 */
using System.IO ;

using Support.Network ;
using Xunit ;

namespace WebRip.Tests
{
	[Collection("Web")]
	public class URLFileTests
	{
		private WebServer	m_web;

		public URLFileTests(WebServer web)
		{
			m_web = web;
		}

		[Fact]
		public void PageAddressIsDownloadedToLocalFile()
		{
			// The page is keyed by the address as it is requested, with the space escaped and
			// &amp; decoded.
			m_web.Pages["http://files.test/dir/a%20b.bin?x=1&y=2"] = new byte[] { 1, 2, 3 };

			URLFile uf = URLFile.GetURLFile("http://files.test/dir/a b.bin?x=1&amp;y=2", false);
			// In the local name the escaped space stays as %20 and '?' becomes '_'.
			Assert.Equal(Path.Combine(Directory.GetCurrentDirectory(), "a%20b.bin_x=1&y=2"), uf.FilePath);
			Assert.True(uf.DownloadWriteFile());
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(uf.FilePath));
		}

		[Fact]
		public void ExistingFileIsKeptUnlessOverwritten()
		{
			m_web.Pages["http://files.test/kept.bin"] = new byte[] { 4 };
			// The local copy differs from the served byte, so the content shows whether a download
			// happened.
			File.WriteAllBytes("kept.bin", new byte[] { 9 });

			// Overwrite is false, so the call returns true and the old content 9 stays.
			Assert.True(URLFile.GetURLFile("http://files.test/kept.bin", false).DownloadWriteFile());
			Assert.Equal(new byte[] { 9 }, File.ReadAllBytes("kept.bin"));
			Assert.True(URLFile.GetURLFile("http://files.test/kept.bin", "kept.bin", true).DownloadWriteFile());
			Assert.Equal(new byte[] { 4 }, File.ReadAllBytes("kept.bin"));
		}

		[Fact]
		public void NonAddressGivesNullAndFailedDownloadFalse()
		{
			Assert.Null(URLFile.GetURLFile("not an address", false));
			URLFile uf = URLFile.GetURLFile("http://files.test/missing.bin", false);
			// An address with no page gets a 404, so the call returns false and leaves no file.
			Assert.False(uf.DownloadWriteFile());
			Assert.False(File.Exists(uf.FilePath));
		}
	}
}
