/*
 * Contract for switching a socket keepalive on and off, and disposing it.
 */
using System;

namespace RENSAVIO.Common.Service.SocketKeepalive
{
    public interface ISocketKeepaliveService : IDisposable
    {
        void Disable();
        void Enable();
    }
}
