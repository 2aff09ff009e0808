// Stand-ins for the namespaces Priririo.EZGUIExtension (extensions to EZ GUI) and
// P31RestKit (a plugin kit) that StartGameModeGUI, TutorialGUI and TutorialHighLightGUI import but
// take nothing from. A namespace only exists in a referenced assembly through a type in it, so
// each holds one empty internal marker.
namespace Priririo.EZGUIExtension
{
	internal static class NamespaceMarker { }
}

namespace P31RestKit
{
	internal static class NamespaceMarker { }
}
