/*
 * Typed storage with keyed and unkeyed read and write overloads, plus a per-type clear.
 */
namespace Infra.Core
{
    public interface ILocalStorage
    {
        T GetData<T>();
        T GetData<T>(string key);
        void SetData<T>(T data);
        void SetData<T>(string key, T data);
        void ClearData<T>();
    }
}
