/*
 * Declares class-level attributes that point at a component's related type. The type is given
 * either as a Type, or as a type name with an assembly name. ComponentSettingsAttribute is the
 * concrete form and forwards both constructors to the abstract base.
 */
using System;

namespace DrabeTix.Runtime
{

   [AttributeUsage( AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
   public abstract class ComponentTypeAttribute : Attribute
   {
      /// <summary>
      /// The string properties keep their "" defaults when this constructor is used.
      /// </summary>
      public ComponentTypeAttribute(Type type)
      {
         m_type = type;
      }   
      
      /// <summary>
      /// Type stays null when the type is given by name.
      /// </summary>
      public ComponentTypeAttribute(string type, string assembly)
      {
         m_stringType = type;
         m_assembly = assembly;
      }   

      public string TypeAsString
      {
         get{return m_stringType;}
      }
      public Type Type
      {
         get{return m_type;}
      }

      public string Assembly
      {
         get{return m_assembly;}
      }

      private Type   m_type;
      private string m_assembly   = "";
      private string m_stringType = "";

   }
   

   [AttributeUsage( AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
   public class ComponentSettingsAttribute : ComponentTypeAttribute
   {
      public ComponentSettingsAttribute(Type type) : base(type){}
      public ComponentSettingsAttribute(string type, string assembly) : base(type,assembly){}
   }
} // namespace DrabeTix.Runtime
