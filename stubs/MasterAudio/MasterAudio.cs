// Stand-in for the MasterAudio plug-in's namespace, DarkTonic.MasterAudio: only a using directive
// names it, so it holds nothing the scripts call.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker { }
}
