/*
 * Runs the scene's scripts against a PHP built-in web server and checks the label lines that
 * login, adding, rating and listing films print. WatchlistServer picks a free loopback port,
 * starts php on the watchlist scripts with WATCHLIST_DATA naming a new temp file, and waits until
 * the port accepts connections. xUnit's class fixture gives one server to all of ServerTests and
 * disposes it afterwards. Each test builds a TestScene on the server's address, drives it with
 * StartTests.Run and compares what it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Starts the replacement of the watchlist server on a free port, with its films in a new temp file,
// and ends it afterwards.
public class WatchlistServer : IDisposable
{
	readonly Process php;
	readonly string data = Path.GetTempFileName();
	public readonly string scriptUrl;

	public WatchlistServer()
	{
		// Port 0 lets the system pick a free port; the listener is stopped so that php can bind
		// it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		scriptUrl = $"http://127.0.0.1:{port}/";

		string scripts = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/watchlist"));
		var start = new ProcessStartInfo("php", $"-S 127.0.0.1:{port} -t {scripts}") { RedirectStandardOutput = true, RedirectStandardError = true };
		start.Environment["WATCHLIST_DATA"] = data;
		php = Process.Start(start);
		// Reading both redirected streams keeps php from blocking once a pipe buffer fills.
		php.BeginOutputReadLine();
		php.BeginErrorReadLine();
		// A connect is tried until one succeeds; failures 0 to 99 wait 100 ms each, and the 101st
		// escapes the constructor, about ten seconds in all.
		for (int tries = 0; ; tries++)
			try
			{
				using (new TcpClient("127.0.0.1", port))
					break;
			}
			catch (SocketException) when (tries < 100)
			{
				Thread.Sleep(100);
			}
	}

	public void Dispose()
	{
		// php is ended before the data file is deleted.
		php.Kill();
		php.WaitForExit();
		File.Delete(data);
	}
}


public class ServerTests : IClassFixture<WatchlistServer>
{
	readonly WatchlistServer server;

	public ServerTests(WatchlistServer server)
	{
		this.server = server;
	}

	/// <summary>
	/// Logs in as demo/demo; the printed result is dropped.
	/// </summary>
	TestScene LoggedIn()
	{
		var scene = new TestScene(server.scriptUrl);
		StartTests.Run(scene, "txt_loginUsername demo\ntxt_loginPw demo\nLogin\n");
		return scene;
	}

	/// <summary>
	/// The third field of a reply, e.g. "lbl_AddFilm: ok;added;7\n" gives "7", with Trim removing
	/// the newline.
	/// </summary>
	static string Id(string reply) => reply.Split(';')[2].Trim();

	[Fact]
	public void LoginKeepsTheSessionOfTheRightPasswordAlone()
	{
		var scene = new TestScene(server.scriptUrl);
		Assert.Equal("lbl_loginresult: True\n", StartTests.Run(scene, "txt_loginUsername demo\ntxt_loginPw demo\nLogin\n"));
		Assert.Equal("", scene.canvas.txt_loginUsername.text + scene.canvas.txt_loginPw.text);

		Assert.Equal("lbl_loginresult: False\n", StartTests.Run(scene, "txt_loginUsername demo\ntxt_loginPw wrong\nLogin\n"));
		Assert.Equal("lbl_GetFilmByDate: error;login required\n", StartTests.Run(scene, "GetFilmByDate\n"));

		// A reply without Set-Cookie still shows its result.
		Assert.Equal("lbl_loginresult: False\n", StartTests.Run(new TestScene(server.scriptUrl + "missing/"), "Login\n"));
	}

	[Fact]
	public void AddFilmWithoutRatingIsListedInItsMonthAlone()
	{
		var scene = LoggedIn();
		string added = StartTests.Run(scene, "txt_AddFilmName Heat\ntxt_AddFilmYear 1995\ntxt_AddFilmMonth 12\nAddFilm\n");
		Assert.Matches(@"^lbl_AddFilm: ok;added;\d+\n$", added);

		Assert.Equal($"lbl_GetFilmByDate: {Id(added)};Heat;\n", StartTests.Run(scene, "txt_GetFilmByDateYear 1995\ntxt_GetFilmByDateMonth 12\nGetFilmByDate\n"));
		// The year field still holds 1995, so only the month changes, and the label is emptied.
		Assert.Equal("lbl_GetFilmByDate: \n", StartTests.Run(scene, "txt_GetFilmByDateMonth 11\nGetFilmByDate\n"));
	}

	[Fact]
	public void AddFilmWithRatingShowsTheRatingReply()
	{
		var scene = LoggedIn();
		string rated = StartTests.Run(scene, "txt_AddFilmName Alien\ntxt_AddFilmYear 1979\ntxt_AddFilmMonth 5\ntxt_AddFilmWithRating true\ntxt_AddFilmRating 4\nAddFilm\n");
		Assert.Matches(@"^lbl_AddFilm: ok;rated;\d+\n$", rated);
		Assert.Equal($"lbl_GetFilmByDate: {Id(rated)};Alien;4\n", StartTests.Run(scene, "txt_GetFilmByDateYear 1979\ntxt_GetFilmByDateMonth 5\nGetFilmByDate\n"));

		// A reply that is not ok sends no rating.
		Assert.Equal("lbl_AddFilm: error;name missing\n", StartTests.Run(scene, "txt_AddFilmName \nAddFilm\n"));
	}

	[Fact]
	public void RateFilmSetsTheRatingOfANumberId()
	{
		var scene = LoggedIn();
		string id = Id(StartTests.Run(scene, "txt_AddFilmName Memento\ntxt_AddFilmYear 2000\ntxt_AddFilmMonth 9\nAddFilm\n"));
		Assert.Equal($"lbl_RateFilm: ok;rated;{id}\n", StartTests.Run(scene, $"txt_RateFilmId {id}\ntxt__RateFilmValue 3\nRateFilm\n"));
		Assert.Equal($"lbl_GetFilmByDate: {id};Memento;3\n", StartTests.Run(scene, "txt_GetFilmByDateYear 2000\ntxt_GetFilmByDateMonth 9\nGetFilmByDate\n"));

		// An id that is not a number changes no label, so nothing is printed.
		Assert.Equal("", StartTests.Run(scene, "txt_RateFilmId x\nRateFilm\n"));
		Assert.Null(scene.canvas.rateFilmDesc);
	}
}
