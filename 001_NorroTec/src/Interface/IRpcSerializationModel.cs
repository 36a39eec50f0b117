/*
 * A model that writes itself as the '^' request string of its save call.
 */
namespace NorroTec.Interface.Model
{
    public interface IRpcSerializationModel
    {
        string ToRpcString();
    }
}
