using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

// J27: the feedback typed in the menu reaches the mail receiver over STARTTLS, with the certificate checked.
// The host runs as a child process, so it can start again with the run's certificate authority trusted.
public class FeedbackMailTests
{
	[Fact]
	public void FeedbackMessageArrivesAtTheMailReceiver()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "feedback_mail_" + Guid.NewGuid().ToString("N") + ".txt");
		ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--prefs", prefs, "--seed", "1" })
			start.ArgumentList.Add(arg);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		StringBuilder output = new StringBuilder();
		string mail = null;
		using (Process host = Process.Start(start))
		{
			host.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
			host.ErrorDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
			host.BeginOutputReadLine();
			host.BeginErrorReadLine();
			// On a first launch the start-ad blocker covers the lobby for a few seconds.
			host.StandardInput.WriteLine("wait 10");
			host.StandardInput.WriteLine("tap FeedbackButton");
			host.StandardInput.WriteLine("type MessageBox The pyramids are lovely");
			host.StandardInput.WriteLine("tap SendButton");
			host.StandardInput.WriteLine("screen");
			host.StandardInput.Flush();

			Stopwatch clock = Stopwatch.StartNew();
			string line;
			while (mail == null && lines.TryTake(out line, TimeSpan.FromSeconds(Math.Max(0, 120 - clock.Elapsed.TotalSeconds))))
			{
				output.AppendLine(line);
				if (line.StartsWith("[mail]"))
					mail = line;
			}

			host.StandardInput.WriteLine("quit");
			host.StandardInput.Close();
			if (host.WaitForExit(60000))
				host.WaitForExit();
			else
				host.Kill(true);
		}
		string rest;
		while (lines.TryTake(out rest))
			output.AppendLine(rest);
		File.Delete(prefs);
		Assert.True(mail != null, "no [mail] line; host output:\n" + output);
		// From and to the game's own address, with its subject and the typed text.
		Assert.Matches(@"^\[mail\] from (\S+) to \1 subject: \S.* text: The pyramids are lovely$", mail);
		string screen = output.ToString();
		Assert.Contains("EmailRewardPopUp_Text: Thank you for your feedback!", screen);
		Assert.DoesNotContain("[SendButton]", screen);
	}
}
