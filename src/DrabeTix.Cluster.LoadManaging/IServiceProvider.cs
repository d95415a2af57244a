using System;
using System.Reflection;

namespace DrabeTix.Cluster
{

 /// <summary>
 /// optionales Objekt, fungiert als Capacity Provider
 /// </summary>
 public interface IServiceProvider
 {
  /// <summary>
  /// Inside DrabeTix.Cluster, this interface hides System.IServiceProvider wherever the name is
  /// unqualified.
  /// </summary>
  IClusterNodeObject GetObject();
  Assembly Assembly
  {
   get;
  }
  /// <summary>
  /// Typ des IQuery-Handlers der von diesem AntC verarbeitet werden soll
  /// </summary>
  Type ObjectType
  {
   get;
  }
 }
}
