/*
 * Checks that 300 seeded random bytes come back unchanged after Zipper.Zip, Base64 encoding and
 * decoding, and Zipper.Unzip; test parallelization is turned off for the whole assembly.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RecordTests
{
    [Fact]
    public void ARecordZippedAsClickGameOverWritesItReadsBackAsLoadRecordReadsIt()
    {
        byte[] record = new byte[300];
        new Random(7).NextBytes(record);
        MemoryStream ms = new MemoryStream(record);
        string save = Convert.ToBase64String(Zipper.Zip(ms).ToArray());

        MemoryStream back = Zipper.Unzip(new MemoryStream(Convert.FromBase64String(save)));

        Assert.Equal(record, back.ToArray());
    }
}
