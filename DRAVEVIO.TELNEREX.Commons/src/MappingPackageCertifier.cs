/*
 * Signs and verifies mapping packages, which can be zip archives or, when verifying, plain
 * folders. Signing writes a certificationInfo entry and removes tests.xml. It then builds a
 * content byte stream, hashes it with SHA-1, signs the hash with RSA and stores the Base64 result
 * in a signature entry. The content stream holds every file except the signature and tests.xml, in
 * name order, followed by the sorted directory names in UTF-8. Because certificationInfo is part
 * of that stream, the author and text are covered by the signature. Verification rebuilds the same
 * stream and tries each supplied key in turn; ReadKeyInformation turns a certificate into the RSA
 * parameters both sides use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DRAVEVIO.TELNEREX.Model;
using Ionic.Zip;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons
{
	public class MappingPackageCertifier : IMappingPackageCertifier
	{

		/// <summary>
		/// VerifyPackage strips exactly this many leading characters before Base64-decoding the
		/// rest.
		/// </summary>
		const string SIGNATURE_START = "Signature: ";
		private const string SIGNATURE_FILENAME = "signature";
		/// <summary>
		/// Excluded from the hashed content when signing and when verifying, so adding or removing
		/// it later does not change the hash.
		/// </summary>
		public const string TESTS_FILENAME = "tests.xml";
		private const string CERTIFICATION_INFO_FILENAME = "certificationInfo";
		private const string AUTHOR_START = "Author: ";
		private const string ADDITIONALTEXT_START = "Additional text: ";
		
		/// <summary>
		/// The package must be a zip; folders can only be verified. The order matters:
		/// certification info is written and tests.xml removed before hashing, so the hash covers
		/// the new info entry. The signature entry is written last and is left out of the hash.
		/// Each step reopens and saves the archive.
		/// </summary>
		public void SignPackage(string packagePath, RSAParameters key, string author, string freeText)
		{
			if (!ZipFile.IsZipFile(packagePath)) {
				throw new ArgumentException(string.Format(Resources.log_pathNotAZipFile, packagePath));
			}

			UpdateCertificationInfoFile(packagePath, author, freeText);
			this.RemoveTestsFile(packagePath);

		    byte[] data = ReadPackageContentBytes(packagePath);
			byte[] hash = GetHash(data);
			var RSA = new RSACryptoServiceProvider();
			RSA.ImportParameters(key);
			// VerifyPackage passes the same null algorithm argument to VerifyHash, so both calls
			// must be changed together.
			byte[] signedData = RSA.SignHash(hash, null);
			UpdateSignatureFile(packagePath, signedData);
		}

		/// <summary>
		/// Does nothing for a path that is not a zip, and saves the archive only when the entry was
		/// actually present.
		/// </summary>
		private void RemoveTestsFile(string packagePath)
		{
			if (!ZipFile.IsZipFile(packagePath)) {
				return;
			}

			using (var zipFile = ZipFile.Read(packagePath))
			{
				if (zipFile.ContainsEntry(TESTS_FILENAME))
				{
					zipFile.RemoveEntry(TESTS_FILENAME);
					zipFile.Save();
				}
			}
		}

		private static byte[] GetHash(byte[] data)
		{
			// Produces a 20-byte digest of the whole concatenated content.
			using(var shaProvider = new SHA1CryptoServiceProvider()) {
                return shaProvider.ComputeHash(data);
            }
            
		}

		/// <summary>
		/// Writes exactly two lines, "Author: &lt;author&gt;" and "Additional text: &lt;text&gt;".
		/// It replaces any existing entry. A line break inside the additional text becomes extra
		/// lines, which the readers append back onto AdditionalText.
		/// </summary>
		private static void UpdateCertificationInfoFile(string zipPackagePath, string author, string additionalText)
		{
			using (var zip = ZipFile.Read(zipPackagePath))
			using (MemoryStream signedFeed = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(signedFeed)) {
				sw.Write(AUTHOR_START + author);
				sw.WriteLine();
				sw.Write(ADDITIONALTEXT_START + additionalText);
				sw.Flush();
				// Rewinds so the entry is read from the start of the text just written. Save stays
				// inside the using blocks so the stream is still open when the archive writes it.
				signedFeed.Seek(0, SeekOrigin.Begin);
				zip.UpdateEntry(CERTIFICATION_INFO_FILENAME, signedFeed);
				zip.Save();
			}
		}
		
		private static void UpdateSignatureFile(string zipPackagePath, byte[] signedData)
		{
			using (var zip = ZipFile.Read(zipPackagePath))
			using (MemoryStream signedFeed = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(signedFeed)) {
				sw.Write(SIGNATURE_START + Convert.ToBase64String(signedData));
                sw.Flush();
				signedFeed.Seek(0, SeekOrigin.Begin);
                zip.UpdateEntry(SIGNATURE_FILENAME, signedFeed);
				zip.Save();
			}
		}
		
		/// <summary>
		/// A folder path takes the folder branch; both branches must produce identical bytes for
		/// the same package layout.
		/// </summary>
		private static byte[] ReadPackageContentBytes(string packagePath)
		{
		    if (ZipFile.IsZipFile(packagePath)) {
                return ReadPackageContentBytesFromZipFile(packagePath);
            }

		    return ReadPackageContentBytesFromFolder(packagePath);
		}

		/// <summary>
		/// Files are ordered by their full entry name, and directories contribute only their last
		/// path segment. Example: entries a.xml, b/, b/c/ and b/c/d.xml give bytes(a.xml) +
		/// bytes(b/c/d.xml) + UTF-8 "bc".
		/// </summary>
		private static byte[] ReadPackageContentBytesFromZipFile(string zipPackagePath)
		{
			var data = new byte[0];
			List<string> sortedDirectories;
			using (var zipFile = ZipFile.Read(zipPackagePath))
			{
				var directories = zipFile.Entries.Where(x => x.IsDirectory);
				sortedDirectories = directories.Select(x => Path.GetFileName(Path.GetDirectoryName(x.FileName))).OrderBy(x => x).ToList();
				// The exclusion compares the full entry name, so a file called signature inside a
				// subfolder is still hashed. certificationInfo is always included.
				var fileEntries = zipFile.Where(zipEntry => (!zipEntry.IsDirectory) && (zipEntry.FileName != SIGNATURE_FILENAME && zipEntry.FileName != TESTS_FILENAME))
			                     .OrderBy(zipEntry => zipEntry.FileName);
			
			    foreach (var entry in fileEntries) {
			    	using (var ms = new MemoryStream())
			    	using (var reader = new BinaryReader(ms)) {
				        entry.Extract(ms);
				        ms.Seek(0, SeekOrigin.Begin);
				        // Convert.ToInt32 throws OverflowException for an entry longer than
				        // int.MaxValue bytes.
				        data = data.Concat(reader.ReadBytes(Convert.ToInt32(ms.Length))).ToArray();
			    	}
			    }
			}

			var utf8 = new UTF8Encoding();
            data = data.Concat(utf8.GetBytes(string.Join(string.Empty, sortedDirectories))).ToArray();
            return data;
        }
		
		/// <summary>
		/// Files are ordered by absolute path, and directories contribute only their own Name. Here
		/// the exclusion tests the bare file name, so a signature or tests.xml file in any
		/// subfolder is skipped.
		/// </summary>
		private static byte[] ReadPackageContentBytesFromFolder(string folderPath)
		{
            var data = new byte[0];
		    var directoryInfo = new DirectoryInfo(folderPath);

		    var sortedDirectories = directoryInfo.EnumerateDirectories("*", SearchOption.AllDirectories).Select(x => x.Name).OrderBy(x => x).ToList();

		    var fileEntries = directoryInfo.EnumerateFiles("*", SearchOption.AllDirectories).Where(x => x.Name != SIGNATURE_FILENAME && x.Name != TESTS_FILENAME).OrderBy(x => x.FullName);
			foreach (var entry in fileEntries)
			{
				using (var stream = entry.OpenRead())
				using (var reader = new BinaryReader(stream))
				{
					stream.Seek(0, SeekOrigin.Begin);
					data = data.Concat(reader.ReadBytes(Convert.ToInt32(stream.Length))).ToArray();
				}
			}

            var utf8 = new UTF8Encoding();
            data = data.Concat(utf8.GetBytes(string.Join(string.Empty, sortedDirectories))).ToArray();
            return data;
        }
		
		/// <summary>
		/// If the signature is missing or empty, only IsSigned=false is set and the method returns
		/// at once. Otherwise IsSignatureValid is true only when some key verifies, and an empty
		/// key list yields false.
		/// </summary>
		public CertificationInfo VerifyPackage(string packagePath, IEnumerable<RSAParameters> keys)
		{
			var certificationResult = new CertificationInfo();
			
			string signatureFileContent = ReadSignatureFile(packagePath);
			bool isSigned = !string.IsNullOrEmpty(signatureFileContent);
		    certificationResult.IsSigned = isSigned;
            if (!isSigned) {
                return certificationResult;
            }
			
			ReadCertificationInfoFile(packagePath, certificationResult);

		    var rsa = new RSACryptoServiceProvider();
		    // Removes the prefix by length without checking that it is present; content that does
		    // not start with it will likely fail Base64 decoding.
		    var signature = signatureFileContent.Remove(0, SIGNATURE_START.Length);
			var signedHashValue = Convert.FromBase64String(signature);
		    var originalData = ReadPackageContentBytes(packagePath);
		    var originalHashValue = GetHash(originalData);
		    var valid = false;

		    // One provider is reused and each ImportParameters call replaces its key. The loop
		    // stops at the first key that verifies the hash.
		    foreach (var key in keys)
		    {
		        rsa.ImportParameters(key);
                valid = rsa.VerifyHash(originalHashValue, null, signedHashValue);
                if (valid)
                {
                    break;		            
                }
		    }
		  
		    certificationResult.IsSignatureValid = valid;
		    return certificationResult;
		}
		
		private static void ReadCertificationInfoFile(string packagePath, CertificationInfo certInfo)
		{
		    if (ZipFile.IsZipFile(packagePath)) {
                ReadCertificationInfoFileFromZipFile(packagePath, certInfo);
                return;
            }

            ReadCertificationInfoFileFromFolder(packagePath, certInfo);
		}

		/// <summary>
		/// If the entry is absent, Author and AdditionalText are left unchanged. For the text
		/// "Author: A", "Additional text: x", "y", the result is Author "A" and AdditionalText "x"
		/// + NewLine + "y". A repeated prefix line overwrites the earlier value.
		/// </summary>
		private static void ReadCertificationInfoFileFromZipFile(string zipFilePath, CertificationInfo certInfo)
		{
			using (var zipFile = ZipFile.Read(zipFilePath))
			{
				var certificationFile = zipFile.Entries.SingleOrDefault(x => x.FileName == CERTIFICATION_INFO_FILENAME);
				
				if (certificationFile == null) {
					return;
				}

				using(MemoryStream ms = new MemoryStream())
				using (StreamReader sr = new StreamReader(ms))
				{
					certificationFile.Extract(ms);
					ms.Seek(0, SeekOrigin.Begin);
					string line;
					string author = string.Empty;
					string additionalText = string.Empty;

					while((line = sr.ReadLine()) != null)
					{
						if(line.StartsWith(AUTHOR_START))
						{
							author = line.Remove(0, AUTHOR_START.Length);
					    }
					    else if(line.StartsWith(ADDITIONALTEXT_START))
					    {
					        additionalText = line.Remove(0, ADDITIONALTEXT_START.Length);
					    }
			            else
				        {
				            // A line with neither prefix continues the additional text. One that
				            // appears before any prefix line is appended to the empty start, which
				            // gives a leading NewLine.
				            additionalText += Environment.NewLine + line;
				        }
			        }
				
					certInfo.Author = author;
				    certInfo.AdditionalText = additionalText;
				}
			}
		}

        /// <summary>
        /// Reads certificationInfo at the folder root using the same line rules as the zip variant.
        /// </summary>
        private static void ReadCertificationInfoFileFromFolder(string packagePath, CertificationInfo certInfo)
        {
            var certificationPath = Path.Combine(packagePath, CERTIFICATION_INFO_FILENAME);

            if (!File.Exists(certificationPath))
            {
                return;
            }

            using (var sr = new StreamReader(certificationPath))
            {
                string line;
                string author = string.Empty;
                string additionalText = string.Empty;

                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith(AUTHOR_START))
                    {
                        author = line.Remove(0, AUTHOR_START.Length);
                    }
                    else if (line.StartsWith(ADDITIONALTEXT_START))
                    {
                        additionalText = line.Remove(0, ADDITIONALTEXT_START.Length);
                    }
                    else
                    {
                        additionalText += Environment.NewLine + line;
                    }
                }

                certInfo.Author = author;
                certInfo.AdditionalText = additionalText;
            }
        }
		
		/// <summary>
		/// Returns an empty string when no signature file exists, which VerifyPackage treats as
		/// unsigned.
		/// </summary>
		private static string ReadSignatureFile(string packagePath)
		{
            if (ZipFile.IsZipFile(packagePath)) {
                return ReadSignatureFileFromZipFile(packagePath);
            }

		    return ReadSignatureFileFromFolder(packagePath);
		}

		private static string ReadSignatureFileFromZipFile(string zipFilePath)
		{
			using (var zipFile = ZipFile.Read(zipFilePath))
			{
				var signatureFile = zipFile.Entries.SingleOrDefault(x => x.FileName == SIGNATURE_FILENAME);

				if (signatureFile == null) {
					return string.Empty;
				}
				
				string signatureContent;
				using(MemoryStream ms = new MemoryStream())
				using(StreamReader sr = new StreamReader(ms))
				{
					signatureFile.Extract(ms);
					ms.Seek(0, SeekOrigin.Begin);
					signatureContent = sr.ReadToEnd();
				}

				return signatureContent;
			}
		}

        private static string ReadSignatureFileFromFolder(string packagePath)
		{
            var signaturePath = Path.Combine(packagePath, SIGNATURE_FILENAME);

		    if (!File.Exists(signaturePath))
		    {
		        return string.Empty;
		    }

		    string signatureContent;
			using (var sr = new StreamReader(signaturePath))
			{
				signatureContent = sr.ReadToEnd();
			}

		    return signatureContent;
		}

		/// <summary>
		/// The certificate is opened with an empty password and the Exportable flag so its private
		/// key can be exported. Private parameters are returned when present, which is what
		/// SignPackage needs; otherwise only public ones, enough for VerifyPackage. The casts throw
		/// InvalidCastException if the key is not an RSACryptoServiceProvider.
		/// </summary>
		public RSAParameters ReadKeyInformation(string path)
		{
            var x509Cert = new X509Certificate2(path, string.Empty, X509KeyStorageFlags.Exportable);
		    RSACryptoServiceProvider rsacsp;
		    if (x509Cert.HasPrivateKey)
		    {
                rsacsp = (RSACryptoServiceProvider) x509Cert.PrivateKey;
                return rsacsp.ExportParameters(true);
            }

            rsacsp = (RSACryptoServiceProvider)x509Cert.PublicKey.Key;
            return rsacsp.ExportParameters(false);
        }

        /// <summary>
        /// Seeks to position 0, so the stream must be seekable. This method disposes the caller's
        /// stream after copying it; the key is then extracted as in the path overload.
        /// </summary>
        public RSAParameters ReadKeyInformation(Stream stream)
        {
            byte[] keyBytes;
            using (var ms = new MemoryStream())
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(ms);
                keyBytes = ms.ToArray();
            }

            stream.Dispose();
            
            var x509Cert = new X509Certificate2(keyBytes, string.Empty, X509KeyStorageFlags.Exportable);
            RSACryptoServiceProvider rsacsp;
            if (x509Cert.HasPrivateKey)
            {
                rsacsp = (RSACryptoServiceProvider)x509Cert.PrivateKey;
                return rsacsp.ExportParameters(true);
            }

            rsacsp = (RSACryptoServiceProvider)x509Cert.PublicKey.Key;
            return rsacsp.ExportParameters(false);
        }
	}
}
