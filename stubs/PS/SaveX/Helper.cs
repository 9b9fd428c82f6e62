// PS.SaveX stand-in: string encryption for save files, AES-256 keyed by PBKDF2 of the password (working replacement).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PS.SaveX
{
    public static partial class Helper
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        public static string EncryptString(string plainText, string password)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(password, salt);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    output.Write(cipher, 0, cipher.Length);
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string DecryptString(string cipherText, string password)
        {
            byte[] data = Convert.FromBase64String(cipherText.Trim());
            if (data.Length < SaltSize + IvSize)
            {
                throw new CryptographicException("The encrypted text is too short.");
            }
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(data, SaltSize, iv, 0, IvSize);
            byte[] cipher = new byte[data.Length - SaltSize - IvSize];
            Buffer.BlockCopy(data, SaltSize + IvSize, cipher, 0, cipher.Length);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(password, salt);
                byte[] plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        }
    }
}
