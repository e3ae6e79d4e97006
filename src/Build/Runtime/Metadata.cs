/*
 * Unity asset holding one version string, empty by default.
 */
using UnityEngine;

namespace Build.Runtime
{
    public sealed class Metadata : ScriptableObject
    {
        public string version = string.Empty;

        private Metadata()
        {
        }
    }
}
