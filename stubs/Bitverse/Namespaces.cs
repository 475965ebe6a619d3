// Stands in for the Bitverse namespaces the game imports without using a type from them (Bitverse.Unity.Data, Bitverse.Unity.Gui.Style).
namespace Bitverse.Unity.Data { class Marker { } }
namespace Bitverse.Unity.Gui.Style { class Marker { } }
