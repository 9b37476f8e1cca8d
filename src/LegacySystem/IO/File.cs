/*
 * Declares an empty File class in the LegacySystem.IO namespace.
 */
using System.Security.Cryptography;
using System.IO;

namespace LegacySystem.IO
{
    public class File
    {
    } 
}
