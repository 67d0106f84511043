// Stand-in for the com.alriro state-machine library types that the declarations in
// src/com/alriro name. Nothing here runs a state machine, so they exist as types only.
namespace com.alriro.lib.core
{
    public class StateMapping { }

    public class BaseMessage { }
}
