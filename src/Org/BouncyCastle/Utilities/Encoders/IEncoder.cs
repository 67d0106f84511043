/*
 * Encodes or decodes a slice of a byte array, or decodes a string, writing the output to a stream
 * and returning an int.
 */
namespace Org.BouncyCastle.Utilities.Encoders
{
    public interface IEncoder
    {
        int Encode(byte[] data, int off, int length, System.IO.Stream outStream);
        int Decode(byte[] data, int off, int length, System.IO.Stream outStream);
        int DecodeString(string data, System.IO.Stream outStream);
    }
}
