/*
 * Carries the details of a pending model item creation: the object that raised it, the entity type
 * identifier and the model item class, all fixed by the constructor. ModelItem is the only member
 * that can change afterwards, and it stays null until something sets it.
 */
using System;

using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model
{
    public class BeforeModelItemCreateEvent
    {
        private object sourceObject;
        private Type modelItemClass;
        private string entityTypeIdentifier;

        private IModelItem modelItem;

        public BeforeModelItemCreateEvent(object sourceObject, string entityTypeIdentifier, Type modelItemClass)
        {
            this.sourceObject = sourceObject;
            this.entityTypeIdentifier = entityTypeIdentifier;
            this.modelItemClass = modelItemClass;
        }

        public object SourceObject
        {
            get { return sourceObject; }
        }

        public string EntityTypeIdentifier
        {
            get { return entityTypeIdentifier; }
        }

        public Type ModelItemClass
        {
            get { return modelItemClass; }
        }

        public IModelItem ModelItem
        {
            get { return modelItem; }
            set { modelItem = value; }
        }
    }
}
