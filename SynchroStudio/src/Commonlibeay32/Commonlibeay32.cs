/*
 * Delegate signatures shaped like OpenSSL's init, progress and password callbacks.
 */
namespace Commonlibeay32
{
    public delegate void TOpenSSL_InitFunction();

    public delegate void TSSLProgressCallbackFunction(int status, int value, object cb_arg);

    public delegate int TSSLPasswordCallbackFunction(byte[] buffer, int size, int rwflag, object u);
}
