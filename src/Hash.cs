/*
 * Turns a string into the lowercase hex form of the SHA-256 digest of its UTF-8 bytes, two
 * characters per byte, so 64 characters in all.
 */
using System;
using System.Security.Cryptography;
using System.Text;



public class Hash
{
	public static String getHashSha256(String text)
	{    
		 byte[] bytes = Encoding.UTF8.GetBytes(text);        
		 SHA256Managed sha256 = new SHA256Managed();        
		 byte[] hash = sha256.ComputeHash(bytes);        
		 string hashString = string.Empty;        
		 foreach (byte x in hash)        
		 {           
			  hashString += string.Format("{0:x2}", x);        
		 }        
		
		 return hashString;    
	}
}
