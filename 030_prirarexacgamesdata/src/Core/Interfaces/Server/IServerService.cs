/*
 * Base for server sub-services: a dirty flag setter, plus a settable callback that takes a Type,
 * used to mark a service dirty.
 */
using System;
namespace Core.Interfaces.Server
{
    public interface IServerService
    {
        Action<Type> OnMarkServiceDirty { get; set; }
        void SetDirty(bool isDirty);
    }
}
