using System.Diagnostics;

public sealed partial class FileService
{
	/// <summary>
	/// Opens a local file with the program the shell associates with it, or lets the user choose
	/// the program first.
	/// </summary>
	public void OpenFile(string localPath, bool openWith)
	{
		if (openWith)
		{
			Process.Start("rundll32.exe", "shell32.dll,OpenAs_RunDLL " + localPath);
		}
		else
		{
			Process.Start(localPath);
		}
	}
}
