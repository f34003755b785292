using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using FirstFloor.XamlSpy.Presentation.Explorer;

namespace FirstFloor.XamlSpy.Presentation.Apps
{
    /// <summary>
    /// Starts an app that left the explorer, with the tool this repo holds for its platform: the
    /// package of a Windows Phone app (the one its package service named) is deployed and launched
    /// by the DeviceTool, on an emulator when the app ran on this machine, else on a device. The
    /// package carries the in-app client, so the app registers again once it runs. The tool lies
    /// beside this library; its keywords and XML names are its own hidden strings.
    /// </summary>
    public static class AppLauncher
    {
        public static bool CanStart(AppNode app)
        {
            return app != null && !app.IsConnected && app.Info.Platform == Platform.WindowsPhone
                && app.PackagePath != null && File.Exists(app.PackagePath) && FindDeviceTool() != null;
        }

        public static async Task StartAsync(AppNode app)
        {
            var devices = XDocument.Parse(await RunDeviceToolAsync(StringResolver.GetString(1388791282)))
                .Descendants(StringResolver.GetString(1388791157)).ToArray();
            var emulator = (!app.Info.IsRemoteDevice).ToString();
            var device = devices.FirstOrDefault(d => string.Equals((string)d.Attribute(StringResolver.GetString(1388791142)), emulator, StringComparison.OrdinalIgnoreCase)) ?? devices.FirstOrDefault();
            if (device == null) {
                throw new InvalidOperationException("No device or emulator to start the app on.");
            }
            await RunDeviceToolAsync(StringResolver.GetString(1388791264), (string)device.Attribute(StringResolver.GetString(1388791191)), app.PackagePath);
        }

        /// <summary>The DeviceTool beside this library: its program, or its assembly that dotnet runs.</summary>
        private static string FindDeviceTool()
        {
            var folder = Path.GetDirectoryName(typeof(AppLauncher).Assembly.Location);
            return new[] { "DeviceTool.exe", "DeviceTool.dll" }.Select(n => Path.Combine(folder, n)).FirstOrDefault(File.Exists);
        }

        private static Task<string> RunDeviceToolAsync(params string[] args)
        {
            var tool = FindDeviceTool();
            var arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var start = tool.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                ? new ProcessStartInfo("dotnet", "\"" + tool + "\" " + arguments)
                : new ProcessStartInfo(tool, arguments);
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            return Task.Run(() => {
                using (var process = Process.Start(start)) {
                    var output = process.StandardOutput.ReadToEndAsync();
                    var error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0) {
                        throw new IOException(error);
                    }
                    return output.Result;
                }
            });
        }
    }
}
