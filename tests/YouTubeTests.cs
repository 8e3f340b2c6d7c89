/*
 * Tests YouTube link extraction against the fake web server. An embedded player link leads to a
 * watch page, whose title and video parameters give a get_video address. Raw lines can also be
 * scanned directly.
 */
using System.Collections.Generic ;
using System.IO ;
using System.Text ;

using Support.Network ;
using Xunit ;

namespace WebRip.Tests
{
	[Collection("Web")]
	public class YouTubeTests
	{
		private WebServer	m_web;

		public YouTubeTests(WebServer web)
		{
			m_web = web;
		}

		[Fact]
		public void EmbeddedPlayerGivesTitledVideo()
		{
			// The watch page supplies the title and a line holding the video_id and t values.
			m_web.Pages["http://www.youtube.com/watch?v=vid1"] = Encoding.UTF8.GetBytes("<html>\n<title>First Clip</title>\nvar s = \"&video_id=vid1&t=tok1&fmt=5\";\n");
			// This is the address built from vid1 and tok1; the fmt value is not part of it.
			m_web.Pages["http://www.youtube.com/get_video?&video_id=vid1&t=tok1"] = new byte[] { 7, 8, 9 };

			List<URLFile> listFiles = new List<URLFile>();
			YouTube.GetYouTubeFiles(listFiles, "<embed src=\"http://www.youtube.com/v/vid1&hl=en\" />");

			URLFile uf = Assert.Single(listFiles);
			// The local name is the page title plus .flv.
			Assert.Equal("First Clip.flv", Path.GetFileName(uf.FilePath));
			Assert.True(uf.DownloadWriteFile());
			Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(uf.FilePath));
		}

		[Fact]
		public void LineWithoutPlayerLinkAddsNothing()
		{
			List<URLFile> listFiles = new List<URLFile>();
			YouTube.GetYouTubeFiles(listFiles, "<a href=\"http://www.youtube.com/watch?v=vid1\">");
			// Neither a watch link nor a bare player address outside an embed tag adds anything.
			YouTube.GetYouTubeFiles(listFiles, "http://www.youtube.com/v/vid1");
			Assert.Empty(listFiles);
		}

		[Fact]
		public void ScanTakesFirstTitleAndSkipsValuesEndingTheLine()
		{
			List<URLFile> listFiles = new List<URLFile>();
			// The title A is kept over the later B. The v1 values end the line and are skipped,
			// and only v2 is listed even though v3 has the same shape.
			YouTube.ScanArrayForYouTubeFiles(listFiles, new string[] {
				"<title>A</title>",
				"&video_id=v1&t=t1",
				"<title>B</title>",
				"x&video_id=v2&t=t2&y",
				"x&video_id=v3&t=t3&y" });

			URLFile uf = Assert.Single(listFiles);
			Assert.Equal("http://www.youtube.com/get_video?&video_id=v2&t=t2", uf.URL);
			Assert.Equal("A.flv", Path.GetFileName(uf.FilePath));
		}
	}
}
