/*
 * Contract for PSD generation that raises an event carrying a created material.
 */
using System;

namespace ModuleInterface
{
    public interface IPSDGeneratePlugin
    {
        event Action<GlobalPublic.EMaterial> MaterialCreated;
    }
}
