/*
 * Writes object graphs to files with BinaryFormatter and reads them back. Reading installs a
 * binder that resolves only primitive types, enums, strings and types in the namespace of the
 * requested result type, looking through arrays to their element type. Any other type in the
 * stream, such as a generic list, makes deserialization throw.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Saves
{
    public static class BinarySerialization
    {
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            // Create overwrites an existing file, while Append adds another serialized graph after
            // whatever the file already holds.
            using (var stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                var binaryFormatter = new BinaryFormatter();
                
                binaryFormatter.Serialize(stream, objectToWrite);
            }
        }

        public static T ReadFromBinaryFile<T>(string filePath)
        {
            // FileMode.Open throws if the file does not exist. The using block closes the stream
            // even when deserialization fails.
            using (var stream = File.Open(filePath, FileMode.Open))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new RestrictedBinder(typeof(T).Namespace);
                
                return (T) binaryFormatter.Deserialize(stream);
            }
        }

        private sealed class RestrictedBinder : SerializationBinder
        {
            private readonly string _allowedNamespace;

            public RestrictedBinder(string allowedNamespace)
            {
                _allowedNamespace = allowedNamespace;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }

                return type;
            }

            private bool IsAllowed(Type type)
            {
                // Nested arrays are unwrapped fully, so int[][] is judged as int.
                while (type.IsArray)
                {
                    type = type.GetElementType();
                }

                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Namespace == _allowedNamespace;
            }
        }
    }
}
