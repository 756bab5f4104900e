// Stand-in for the host program (Tecnomatix.Engineering): its sub-namespaces for OLP types and user-interface types.
namespace Tecnomatix.Engineering.Olp { internal class TxOlpNamespace { } }
namespace Tecnomatix.Engineering.Ui { internal class TxUiNamespace { } }
