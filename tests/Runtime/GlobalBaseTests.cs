/*
 * Checks Response.PictureOf, which runs a writer and returns what it wrote as a string instead of
 * sending it out. It is tested both nested and with a failing inner call.
 */
using System;
using Wasabi.Runtime;
using Xunit;

namespace Tests.Runtime
{
	public class GlobalBaseTests
	{
		class Page : GlobalBase
		{
			public void Header(string s)
			{
				Response.Write("<h1>" + s + "</h1>");
			}

			public string Nested()
			{
				return Response.PictureOf(() => {
					Response.Write("a");
					// The inner capture returns "<h1>b</h1>", and writing that back puts it into
					// the outer capture after "a".
					Response.Write(Response.PictureOf<string>(Header, "b"));
				});
			}
		}

		[Fact]
		public void PictureOfCapturesOutputAndNests()
		{
			Page page = new Page();
			Assert.Equal("<h1>x</h1>", page.Response.PictureOf<string>(page.Header, "x"));
			Assert.Equal("a<h1>b</h1>", page.Nested());
		}

		[Fact]
		public void PictureOfRestoresTheOuterBufferWhenTheSubThrows()
		{
			Page page = new Page();
			string s = page.Response.PictureOf(() => {
				page.Response.Write("kept");
				// When the inner writer throws, its partial output is discarded and the outer
				// buffer is restored, so only "kept" survives.
				Assert.Throws<InvalidOperationException>(() => page.Response.PictureOf(() => {
					page.Response.Write("lost");
					throw new InvalidOperationException();
				}));
			});
			Assert.Equal("kept", s);
		}
	}
}
