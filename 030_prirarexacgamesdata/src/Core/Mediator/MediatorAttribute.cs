/*
 * Marks a property for the mediator to fill when it creates the owning object.
 */
using System;

namespace Core.Mediator
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MediatedService : Attribute
    {
    }
}
