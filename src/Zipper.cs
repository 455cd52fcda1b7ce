/*
 * Zips a stream's contents into an in-memory archive with one entry named sav, and unzips by
 * appending every entry's bytes into one memory stream.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

class Zipper
{
    public static int BuffSize = 2048;

    public static MemoryStream Zip(System.IO.Stream stream)
    {
        MemoryStream mem = new MemoryStream();
        ZipOutputStream zipStream = new ZipOutputStream( mem );

        ZipEntry entry = new ZipEntry( "sav" );
        zipStream.PutNextEntry( entry );

        byte[] tmpBuff = new byte[BuffSize];
        int size = 0;
        do 
        {
            // Copies in BuffSize chunks until Read returns 0; that final write has zero length.
            size = stream.Read( tmpBuff, 0, BuffSize );
            zipStream.Write( tmpBuff, 0, size );
        }
        while (size > 0 );

        // Finish writes the archive's trailing records but does not close mem.
        zipStream.Finish();

        // mem's position is left at its end, so a caller must seek back before reading.
        return mem;
    }

    public static MemoryStream Unzip( System.IO.Stream stream  )
    {
        MemoryStream outMem = new MemoryStream();

        ZipInputStream zipStream = new ZipInputStream( stream );

        ZipEntry entry = null;
        while( (entry = zipStream.GetNextEntry() ) != null )
        {
            byte[] tmpBuff = new byte[BuffSize];
            int size = 0;
            do 
            {
                size = zipStream.Read( tmpBuff, 0, BuffSize );
                outMem.Write( tmpBuff, 0 , size );
            }
            while( size > 0 );

        }

        // outMem's position is also left at its end.
        return outMem;
    }

}
