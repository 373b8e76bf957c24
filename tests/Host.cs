using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host (example/) as its user does: a fresh process with its own saved-data file,
/// commands on standard input, and what it prints. Screen() is the sync point: it returns the
/// screen block and adds everything printed before it to Log.
/// </summary>
sealed class Host : IDisposable
{
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();
	public readonly string Prefs;

	/// <summary>A host with its own saved data and the given start options (README's Start).</summary>
	public Host(string prefs = null, params string[] options)
	{
		Prefs = prefs ?? NewPrefs();
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
		start.ArgumentList.Add("--prefs");
		start.ArgumentList.Add(Prefs);
		foreach (string option in options) start.ArgumentList.Add(option);
		process = Process.Start(start);
	}

	/// <summary>A saved-data file of its own, with the given ints (the PlayerPrefs file's form).</summary>
	public static string NewPrefs(string ints = "")
	{
		string path = Path.Combine(Path.GetTempPath(), "toss-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{}}");
		return path;
	}

	public string Log { get { return log.ToString(); } }

	public Host Send(params string[] commands)
	{
		foreach (string command in commands) process.StandardInput.WriteLine(command);
		return this;
	}

	/// <summary>Waits through the splash and the start-up sequence to the main menu.</summary>
	public Host ToMenu()
	{
		return Send("wait 1.2");
	}

	public string Screen()
	{
		Send("screen");
		var screen = new StringBuilder();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != "--- screen")
		{
			if (line == null) throw new InvalidOperationException("the host ended:\n" + log);
			log.AppendLine(line);
		}
		while ((line = process.StandardOutput.ReadLine()) != "---" && line != null) screen.AppendLine(line);
		log.Append("--- screen\n").Append(screen).Append("---\n");
		return screen.ToString();
	}

	/// <summary>The wind the scene shows: the arrow's offset from x 160, 10 pixels a unit, + to the right.</summary>
	public static float Wind(string screen)
	{
		Match m = Regex.Match(screen, @"wind/arrow \(([-\d.]+),");
		return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - 160f) / 10f;
	}

	/// <summary>
	/// The swipe aimed against the wind a screen shows, for an object the wind carries by the given
	/// share: the wind drifts it 200 x speed / 6 pixels, the swipe's direction 240 x its x share.
	/// With aside it aims that many pixels beside the basket's centre.
	/// </summary>
	public static string Aim(string screen, float effectiveness = 1f, float aside = 0f)
	{
		float drift = 200f * Wind(screen) * effectiveness / 6f;
		float dx = Math.Clamp((aside - drift) / 240f, -0.95f, 0.95f);
		float dy = MathF.Sqrt(1 - dx * dx);
		return string.Format(CultureInfo.InvariantCulture, "swipe 160 60 {0:F1} {1:F1}", 160 + dx * 200, 60 + dy * 200);
	}

	/// <summary>A toss aimed as Aim says, and the wait until the next paper is ready.</summary>
	public Host Toss(float effectiveness = 1f, float aside = 0f)
	{
		return Send(Aim(Screen(), effectiveness, aside), "wait 3.5");
	}

	/// <summary>A toss 150 pixels beside the basket, on the side the wind blows to, which no wind can
	/// bring back in, and the given wait (by default until the next paper is ready).</summary>
	public Host Miss(float seconds = 3.5f)
	{
		string screen = Screen();
		return Send(Aim(screen, 1f, Wind(screen) < 0 ? -150f : 150f), "wait " + seconds.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Quits, waits for the process to end and returns all it printed.</summary>
	public string Quit()
	{
		if (!process.HasExited)
		{
			try { Send("quit"); process.StandardInput.Close(); } catch (IOException) { }
		}
		log.Append(process.StandardOutput.ReadToEnd());
		process.WaitForExit();
		return Log;
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}
}
