// Plain stand-in for the BepInEx mod loader: the plugin attribute and the plugin base class.
// The host side does the loader's part by adding the plugin to a GameObject.
using System;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }
}
