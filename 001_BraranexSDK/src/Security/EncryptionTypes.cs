/*
 * Lists the selectable encryption algorithms; None is 0, the default of an unset value.
 */
namespace Braranex.SDK.Security
{
    /// <summary>
    /// Supported encryption algorithms.
    /// </summary>
    public enum EncryptionTypes
    {
        None = 0,
        Xor = 1,
        TripleDES = 2,
        Rijndael128 = 3,
        Rijndael192 = 4,
        Rijndael256 = 5
    }
}
