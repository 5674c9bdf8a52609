using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Security.Cryptography;
using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.Commons
{
    /// <summary>
    /// Signs mapping packages with RSA keys and checks their signatures against a set of accepted
    /// public keys.
    /// </summary>
    public interface IMappingPackageCertifier
    {
        /// <summary>
        /// Signs the package with the key provided
        /// </summary>
        /// <param name="packagePath"></param>
        /// <param name="key"></param>
        /// <param name="author"></param>
        /// <param name="freeText"></param>
        void SignPackage(string packagePath, RSAParameters key, string author, string freeText);

        /// <summary>
        /// Verifies the certified package. 
        /// </summary>
        /// <param name="packagePath"></param>
        /// <param name="keys"></param>
        CertificationInfo VerifyPackage(string packagePath, IEnumerable<RSAParameters> keys);

        /// <summary>
        /// Reads the key information from the file provided.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        RSAParameters ReadKeyInformation(string path);

        /// <summary>
        /// Reads the key information from the stream.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        RSAParameters ReadKeyInformation(Stream stream);
    }
}
