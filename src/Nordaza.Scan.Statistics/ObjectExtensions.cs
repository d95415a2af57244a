/*
 * Computes a Base64 hash string for any object by serializing it with DataContractSerializer into
 * memory and hashing the resulting bytes. GetHash and GetKeyedHash create the algorithm instance
 * and pass it to computeHash, while the MD5 and SHA1 helpers call GetHash with a fixed algorithm
 * type.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Security.Cryptography;

namespace Nordaza.Scan.Statistics
{
   #region ObjectExtensions class

   internal static class ObjectExtensions
   {
      #region methods

      internal static string GetHash<T>(this object instance) where T : HashAlgorithm, new()
      {
         T cryptoServiceProvider = new T();
         return computeHash(instance, cryptoServiceProvider);
      }

      internal static string GetKeyedHash<T>(this object instance, byte[] key) where T : KeyedHashAlgorithm, new()
      {
         // The key is set through the object initializer, so it is in place before computeHash
         // hashes anything.
         T cryptoServiceProvider = new T { Key = key };
         return computeHash(instance, cryptoServiceProvider);
      }

      internal static string GetMD5Hash(this object instance)
      {
         return GetHash<MD5CryptoServiceProvider>(instance);
      }

      internal static string GetSHA1Hash(this object instance)
      {
         return GetHash<SHA1CryptoServiceProvider>(instance);
      }

      internal static string computeHash<T>(object instance, T cryptoServiceProvider) where T : HashAlgorithm, new()
      {
         // The serializer is built for the runtime type, so the object must be serializable by
         // DataContractSerializer or WriteObject throws; a null instance fails here on GetType.
         DataContractSerializer dataContractSerializer = new DataContractSerializer(instance.GetType());
         using (MemoryStream memoryStream = new MemoryStream())
         {
            dataContractSerializer.WriteObject(memoryStream, instance);
            // The return value of ComputeHash is discarded; the Hash property read next holds the
            // same digest.
            cryptoServiceProvider.ComputeHash(memoryStream.ToArray());
            return System.Convert.ToBase64String(cryptoServiceProvider.Hash);
         }
      }
      #endregion
   }
   #endregion
}
