/*
 * Three Practice subtypes built the same way: each parameterless constructor sets canART to false,
 * and each three-argument constructor passes name, id, group and false to the base constructor
 * without assigning canART itself. Only the first class carries the Serializable attribute.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class IndiaQRCodePractice : Practice
  {
    public IndiaQRCodePractice() : base() {
       canART = false;
    }
    public IndiaQRCodePractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
  public class IndiaQRCodeIrnNumberPractice : Practice
  {
    public IndiaQRCodeIrnNumberPractice() : base() {
       canART = false;
    }
    public IndiaQRCodeIrnNumberPractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
  public class IndiaQRCodeSignatureVerifiedPractice : Practice
  {
    public IndiaQRCodeSignatureVerifiedPractice() : base() {
       canART = false;
    }
    public IndiaQRCodeSignatureVerifiedPractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
