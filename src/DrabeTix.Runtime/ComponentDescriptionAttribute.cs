using System;

namespace DrabeTix.Runtime
{
   /// <summary>
   /// Marks a runtime module: its name, role, description and manufacturer, read by the module manager.
   /// </summary>
   [AttributeUsage( AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
   public class ComponentDescriptionAttribute : Attribute
   {
      public ComponentDescriptionAttribute(string name, string role, string description, string manufacturer)
      {
         Name = name;
         Role = role;
         Description = description;
         Manufacturer = manufacturer;
      }

      public string Name { get; private set; }
      public string Role { get; private set; }
      public string Description { get; private set; }
      public string Manufacturer { get; private set; }
   }

   /// <summary>
   /// Names the designer control that edits a module's settings.
   /// </summary>
   [AttributeUsage( AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
   public class ComponentDesignerAttribute : ComponentTypeAttribute
   {
      public ComponentDesignerAttribute(Type type) : base(type){}
      public ComponentDesignerAttribute(string type, string assembly) : base(type,assembly){}
   }
}
