/*
 * Simulator contract that plays back a given list of scenes.
 */
using System.Collections.Generic;
using GlobalPublic;

namespace ModuleInterface
{
    public interface ISimulatorPlugin
    {
        void SimulateSencePlay(List<ESence> sences);
    }
}
