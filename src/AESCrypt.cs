using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>
/// サーバー通信用の暗号化 (Rijndael 256bit ブロック, CBC, ゼロパディング, Base64)
/// .NET 標準の AES は 128bit ブロックのみなので BouncyCastle を使う
/// </summary>
public static class AESCrypt
{
    private const int BLOCK_SIZE = 32;

    // n バイトの乱数を 2n 文字の16進文字列で返す
    public static string generateIV(int n)
    {
        return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(n));
    }

    public static string EncryptRJ256(string key, string iv, string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        Array.Resize(ref data, (data.Length + BLOCK_SIZE - 1) / BLOCK_SIZE * BLOCK_SIZE);
        return Convert.ToBase64String(process(true, key, iv, data));
    }

    public static string DecryptRJ256(string key, string iv, string base64)
    {
        byte[] data = process(false, key, iv, Convert.FromBase64String(base64));
        int length = data.Length;
        while (length > 0 && data[length - 1] == 0)
        {
            length--;
        }
        return Encoding.UTF8.GetString(data, 0, length);
    }

    private static byte[] process(bool encrypt, string key, string iv, byte[] data)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        Array.Resize(ref keyBytes, BLOCK_SIZE);

        CbcBlockCipher cipher = new CbcBlockCipher(new RijndaelEngine(BLOCK_SIZE * 8));
        cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(keyBytes), Encoding.UTF8.GetBytes(iv)));

        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i += BLOCK_SIZE)
        {
            cipher.ProcessBlock(data, i, result, i);
        }
        return result;
    }
}
