using System;
using System.Collections.Generic;
using csExWB;
using FirstFloor.XamlSpy.Platforms.Packaging;

internal sealed partial class BrowserHost {
    private sealed partial class DownloadRequest {
        /// <summary>
        /// The absolute URL of an external part, whose source in the manifest is relative to the
        /// package's own URL.
        /// </summary>
        public string GetPartUrl(string part) {
            return new Uri(SourceUri, part).AbsoluteUri;
        }
    }

    private sealed partial class DownloadResultHolder {
        /// <summary>
        /// Whether a pending part URL is the one this completion is for.
        /// </summary>
        public bool Predicate(string url) {
            return string.Equals(url, Args.Url(), StringComparison.OrdinalIgnoreCase);
        }
    }

    private sealed partial class PendingDownload {
        public AsynchDownloadRequestEventArgs Request() {
            return request;
        }

        public void Request(AsynchDownloadRequestEventArgs value) {
            request = value;
        }

        public byte[] EntryPointPackage() {
            return package;
        }

        public void EntryPointPackage(byte[] value) {
            package = value;
        }

        public string EntryPointPackageFileName() {
            return fileName;
        }

        public void EntryPointPackageFileName(string value) {
            fileName = value;
        }

        public PackageBuilder PackageBuilder() {
            return builder;
        }

        public void PackageBuilder(PackageBuilder value) {
            builder = value;
        }

        public List<string> Urls() {
            return urls;
        }

        public void Urls(List<string> value) {
            urls = value;
        }
    }
}
