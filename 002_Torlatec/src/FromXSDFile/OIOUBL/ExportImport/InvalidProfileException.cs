/*
 * Exception type that carries only a message, raised for an invalid profile.
 */
using System;

namespace FromXSDFile.OIOUBL.ExportImport
{
    public class InvalidProfileException : Exception
    {
        public InvalidProfileException(string message) : base(message) { }
    }
}
