public sealed partial class DownloadQueue
{
    /// <summary>
    /// Gets a value indicating whether the URL is being downloaded by this queue, so a browser
    /// request for it must not be taken over again.
    /// </summary>
    public bool IsHosted(string url)
    {
        return PendingNavigate(url);
    }

    private sealed partial class PendingRequest
    {
        public string Url()
        {
            return url;
        }

        public void SetUrl(string value)
        {
            url = value;
        }

        public void SetForceReload(bool value)
        {
            forceReload = value;
        }

        public void SetUserState(object value)
        {
            userState = value;
        }

        /// <summary>
        /// The state given with the request; it goes back to the caller as the completion's user
        /// state.
        /// </summary>
        public object UserState()
        {
            return userState;
        }

        /// <summary>
        /// The flag given with the request: entry-point packages are queued with true and fetched
        /// past the cache.
        /// </summary>
        public bool ForceReload()
        {
            return forceReload;
        }
    }
}
