using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

internal sealed class ObjectSerializer
{
    #region Private Fields
    private readonly DataContractSerializer requestSerializer;
    private readonly object streamSync = new object();

    #endregion // Private Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectSerializer"/> class.
    /// </summary>
    public ObjectSerializer()
    {
        this.requestSerializer = new DataContractSerializer(typeof(object), KnownTypes());
    }

    #endregion // Constructors

    #region Internal Methods

    /// <summary>
    /// Serializes an object, prefixes it with a 4 byte length invormation.
    /// </summary>
    /// <param name="o">The object to serialize.</param>
    /// <returns>The serialized object.</returns>
    public byte[] Serialize(object o)
    {
        if (o == null)
        {
            throw new ArgumentNullException("o");
        }

        using (MemoryStream stream = new MemoryStream())
        {
            stream.Seek(4, SeekOrigin.Current);
            lock (streamSync)
            {
                this.requestSerializer.WriteObject(stream, o);
            }

            long position = stream.Position - 4;
            stream.Seek(0, SeekOrigin.Begin);

            stream.Write(BitConverter.GetBytes(position), 0, 4);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Deserializes an object.
    /// </summary>
    /// <param name="buffer">The buffer containing serialized data.</param>
    /// <param name="context">The chunk state.</param>
    /// <param name="onObjectCompleted">Action to perfom when an object is succesfully deserialized.</param>
    internal void ReadChunks(byte[] buffer, ChunkState context, Action<object, long> onObjectCompleted)
    {
        int offset = 0;
        int count = buffer.Length;

        while (offset < count)
        {
            if (context.BytesReceiver == null)
            {
                int read = Math.Min(count, 4 - context.ReceivedPackageLengthInfo.Count);
                context.ReceivedPackageLengthInfo.AddRange(buffer.Skip(offset).Take(read));

                if (context.ReceivedPackageLengthInfo.Count == 4)
                {
                    // We have received the full 32-bit length information - 
                    // store in context and start reading serialized object.
                    byte[] raw = context.ReceivedPackageLengthInfo.ToArray();
                    context.BytesReceiver = (uint)(raw[0] | raw[1] << 8 | raw[2] << 16 | raw[3] << 24);
                    context.ReceivedPackageLengthInfo.Clear();
                }

                offset += read;
            }
            else if (context.BytesReceiver.Value > 0)
            {
                // Read what we have.
                int read = (int)Math.Min(count, context.BytesReceiver.Value - context.ReceivedPackageStream.Length);
                byte[] readBuffer = buffer.Skip(offset).Take(read).ToArray();
                context.ReceivedPackageStream.Write(readBuffer, 0, readBuffer.Length);

                // Check if we are done.
                if (context.ReceivedPackageStream.Length == context.BytesReceiver.Value)
                {
                    // Complete.
                    context.ReceivedPackageStream.Seek(0, SeekOrigin.Begin);
                    object o; 
                    lock (streamSync)
                    {
                        o = this.requestSerializer.ReadObject(context.ReceivedPackageStream);
                    }

                    onObjectCompleted(o, context.ReceivedPackageStream.Length);

                    // Reset context to make it ready for next request.
                    context.Reset();
                }

                offset += read;
            }
        }
    }

    #endregion // Internal Methods

    #region Private Methods

    private static IEnumerable<Type> KnownTypes()
    {
        // Service methods answer with arrays of contracts, so each contract's array type is known too.
        return typeof(ObjectSerializer).Assembly
            .GetExportedTypes()
            .Where(t => t.IsDefined(typeof(DataContractAttribute), false))
            .SelectMany(t => new[] { t, t.MakeArrayType() })
            .Concat(GetSystemAndArrayTypes());
    }

    /// <summary>
    /// Builds the set of array types the serializer must know. For each exported type of its own
    /// assembly that sits in a System namespace, it returns that type and its one-dimensional array
    /// type. A fixed list of arrays of primitive and common types follows.
    /// </summary>
    private static IEnumerable<Type> GetSystemAndArrayTypes()
    {
        foreach (var type in typeof(ObjectSerializer).Assembly.GetExportedTypes().Where(type => null != type.Namespace && type.Namespace.StartsWith("System")))
        {
            // A type that is already an array gets no extra array type, so nesting stops at one
            // level.
            if (!type.IsArray)
            {
                yield return type.MakeArrayType();
            }
            yield return type;
        }
        yield return (typeof(bool[]));
        yield return (typeof(byte[]));
        yield return (typeof(char[]));
        yield return (typeof(DateTime[]));
        yield return (typeof(decimal[]));
        yield return (typeof(double[]));
        yield return (typeof(Guid[]));
        yield return (typeof(Int16[]));
        yield return (typeof(Int32[]));
        yield return (typeof(Int64[]));
        yield return (typeof(SByte[]));
        yield return (typeof(Single[]));
        yield return (typeof(string[]));
        yield return (typeof(TimeSpan[]));
        yield return (typeof(UInt16[]));
        yield return (typeof(UInt32[]));
        yield return (typeof(UInt64[]));
        yield return (typeof(object[]));
    }

    #endregion // Private Methods
}
