/*
 * A manager contract made of an Init method and an Update method.
 */
namespace Ixberex
{
    public interface IMgr
    {
        void Init();
        void Update();
    }
}
