/*
 * Unit tests that need no web server: Apple trailer address rewriting, URL_Cookie validity and
 * formatting, and WebUtils.DOSifyString name shortening.
 */
using System.Collections.Generic ;
using System.Net ;

using Support.Network ;
using Xunit ;

namespace WebRip.Tests
{
	public class AppleTrailersTests
	{
		[Fact]
		public void TrailerBecomesHighResolutionAndOthersStay()
		{
			List<URLFile> listFiles = new List<URLFile>();
			// Only the movies.apple.com address ending in _480p should change; the other host and
			// the address already ending in _h480p act as controls.
			listFiles.Add(URLFile.GetURLFile("http://movies.apple.com/m/show_480p.mov", false));
			listFiles.Add(URLFile.GetURLFile("http://other.test/show_480p.mov", false));
			listFiles.Add(URLFile.GetURLFile("http://movies.apple.com/m/show_h480p.mov", false));

			AppleTrailers.TranslateAppleTrailerPaths(listFiles);

			// The expected list puts the other-host address first and both Apple addresses after
			// it, so the test also fixes the order the translation leaves.
			Assert.Equal(new string[] {
				"http://other.test/show_480p.mov",
				"http://movies.apple.com/m/show_h480p.mov",
				"http://movies.apple.com/m/show_h480p.mov" }, listFiles.ConvertAll(uf => uf.URL));
		}
	}

	public class URL_CookieTests
	{
		[Fact]
		public void CookieIsValidOnlyWithAllFields()
		{
			URL_Cookie cookie = new URL_Cookie();
			cookie.Name = "id";
			cookie.Value = "42";
			// A cookie with a name and value but no domain is not valid.
			Assert.False(cookie.IsValid());

			cookie.Domain = "www.youtube.com";
			Assert.True(cookie.IsValid());
			// The path was never set but shows as "/", so that is its default.
			Assert.Equal("[N:id][V:42][P:/][D:www.youtube.com]", cookie.ToString());
			Cookie c = cookie.GetCookie();
			Assert.Equal("id=42", c.ToString());
			Assert.Equal("/", c.Path);
			Assert.Equal("www.youtube.com", c.Domain);
		}
	}

	public class WebUtilsTests
	{
		[Fact]
		public void DOSifyStringReplacesAndShortens()
		{
			Assert.Equal("a_b_c_d_e_f_g_.mov", WebUtils.DOSifyString("a:b*c?d\"e<f>g|.mov", 255));
			// The directory part is dropped and the base is cut so that the whole name fits in 8
			// characters.
			Assert.Equal("abcd.mov", WebUtils.DOSifyString("dir/abcdefgh.mov", 8));
			Assert.Equal("abc.", WebUtils.DOSifyString("abc.longext", 4));
			// The trailing slash stays, and the text before it is cut to leave 5 characters.
			Assert.Equal("abcd/", WebUtils.DOSifyString("abcdefgh/", 5));
		}
	}
}
