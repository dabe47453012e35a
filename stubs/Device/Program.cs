// The device: does the Android host's part for the app on .NET. It launches the MainLauncher activity,
// then runs one command a line from standard input until "quit", the end of input, or the app closes:
// click <id or text>, type <id> <text>, back, wait <seconds>, screen.
using System;
using Android.App;

Host.Launch(typeof(SocialDedectiveApp.Splash).Assembly);
string line;
while (Host.Top != null && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Host.Run(line.TrimEnd('\r'));
}
