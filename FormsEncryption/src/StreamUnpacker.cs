using System;
using System.IO;

/// <summary>
/// Would unpack the hidden resources that SignedStreamReader reads. Declared only so that the
/// library builds: it holds no decoder, and nothing calls it.
/// </summary>
internal static class StreamUnpacker
{
    internal static void Unpack(Stream source, Stream target)
    {
        throw new NotSupportedException();
    }
}
