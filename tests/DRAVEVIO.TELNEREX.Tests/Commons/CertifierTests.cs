/*
 * Tests that MappingPackageCertifier signs a zip package and verifies it, either as the zip or as
 * its extracted folder, against a list of public keys. A package verifies while one listed key
 * matches the signing key and the signed content is unchanged. A folder with no signature reads as
 * unsigned, and signing a file that is not a zip throws.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using DRAVEVIO.TELNEREX.Commons;
    using Ionic.Zip;
    using Xunit;

    public class CertifierTests
    {
        [Fact]
        public void SignedPackageVerifiesAsZipAndFolderAndAChangedOneFails()
        {
            var directory = Sample.TempDirectory();
            var package = Path.Combine(directory, "Pump.mpkg");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("mapping.xml", "<MappingPackage />");
                zip.AddEntry("tests.xml", "<TestSuites />");
                zip.Save(package);
            }
            var key = new RSACryptoServiceProvider(1024);
            var certifier = new MappingPackageCertifier();

            certifier.SignPackage(package, key.ExportParameters(true), "Author", "Checked");

            // The first key is unrelated, so verification must look past it to find the matching
            // key.
            var publicKeys = new[] { new RSACryptoServiceProvider(1024).ExportParameters(false), key.ExportParameters(false) };
            var info = certifier.VerifyPackage(package, publicKeys);
            Assert.True(info.IsSigned && info.IsSignatureValid);
            Assert.Equal("Author", info.Author);
            Assert.Equal("Checked", info.AdditionalText);
            var extracted = Path.Combine(directory, "extracted");
            using (var zip = ZipFile.Read(package))
            {
                // After signing, tests.xml is no longer in the package.
                Assert.False(zip.ContainsEntry("tests.xml"));
                zip.ExtractAll(extracted);
            }
            Assert.True(certifier.VerifyPackage(extracted, publicKeys).IsSignatureValid);
            // With only the unrelated key in the list, the same package no longer verifies.
            Assert.False(certifier.VerifyPackage(package, new[] { publicKeys[0] }).IsSignatureValid);

            using (var zip = ZipFile.Read(package))
            {
                // Changing a signed entry leaves the package signed but breaks the signature.
                zip.UpdateEntry("mapping.xml", "<MappingPackage changed=\"1\" />");
                zip.Save();
            }
            info = certifier.VerifyPackage(package, publicKeys);
            Assert.True(info.IsSigned);
            Assert.False(info.IsSignatureValid);
        }

        [Fact]
        public void UnsignedPackageAndNonZipPath()
        {
            var directory = Sample.TempDirectory();
            var notAZip = Path.Combine(directory, "package.txt");
            File.WriteAllText(notAZip, "text");
            var certifier = new MappingPackageCertifier();

            // The temp folder holds no signature, so it reads as unsigned even with an empty key
            // list.
            Assert.False(certifier.VerifyPackage(directory, new RSAParameters[0]).IsSigned);
            // The error message must name the path that is not a zip.
            var error = Assert.Throws<ArgumentException>(() => certifier.SignPackage(notAZip, new RSAParameters(), "Author", string.Empty));
            Assert.Contains(notAZip, error.Message);
        }
    }
}
