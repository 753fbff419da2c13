/*
 * Turns a password into the stored string form: UTF-16 bytes, hashed with SHA-1, then
 * Base64-encoded, so equal passwords always give equal strings.
 */
using System.Security.Cryptography;
using System.Text;

namespace Access {
	public static class Encoder {
		public static string EncodePassword(string password) {
			byte[] input = Encoding.Unicode.GetBytes(password);
			var hash = HashAlgorithm.Create("SHA1").ComputeHash(input);
			return System.Convert.ToBase64String(hash);
		}
	}
}
