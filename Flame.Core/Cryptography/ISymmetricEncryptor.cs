using System;

namespace Flame.Core.Cryptography
{
    /// <summary>
    /// Keeps text encrypted in a file.
    /// </summary>
    public interface ISymmetricEncryptor
    {
        void EncryptTextToFile(string text, Uri fileUri, bool overwrite);

        string DecryptFileToText(Uri fileUri);
    }
}
