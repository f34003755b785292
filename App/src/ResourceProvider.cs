/*
 * Hands out objects created on first use: one FieldSnapshot for the whole process, wrapped in a
 * new ResourceHandle on every call, and one manifest resource stream per thread.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class ResourceProvider
{
    private static FieldSnapshot snapshot;

    /// <summary>
    /// ThreadStatic gives each thread its own stream, opened and cached separately.
    /// </summary>
    [ThreadStatic]
    private static Stream resourceStream;

    /// <summary>
    /// Synchronized locks on the type, so concurrent first calls still create just one snapshot.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ResourceHandle CreateHandle()
    {
        if (ResourceProvider.snapshot != null)
        {
            return new ResourceHandle(ResourceProvider.snapshot);
        }
        ResourceProvider.snapshot = new FieldSnapshot();
        return new ResourceHandle(ResourceProvider.snapshot);
    }

    public static Stream OpenResourceStream()
    {
        if (ResourceProvider.resourceStream != null)
        {
            return ResourceProvider.resourceStream;
        }
        ResourceProvider.resourceStream = typeof(ResourceProvider).Assembly.GetManifestResourceStream("cfb6b1aabd784a70ad1ee9fba27c157a");
        return ResourceProvider.resourceStream;
    }
}
