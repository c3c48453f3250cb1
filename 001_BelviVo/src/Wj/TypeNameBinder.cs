/*
 * Resolves serialized type names during deserialization. BindToType first asks the runtime for the
 * named type and, only when that fails, matches the combined name against a fixed series of
 * substrings, mapping each group onto a fixed type through a metadata token or a concrete List
 * type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Qv7.Declares;

namespace Wj
{
    public class TypeNameBinder : SerializationBinder
    {
        /// <summary>
        /// inherited stuff
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The format string combines the type and assembly names into the name handed to
            // Type.GetType, which returns null when the type cannot be found.
            string resolvedTypeName = String.Format(hHR.fIHj(30948), typeName, assemblyName);
            Type toreturn = Type.GetType(resolvedTypeName);

            if (toreturn != null)
                return toreturn;

            // Branches are tested in order and the first substring match wins, so moving a branch
            // can change which type a name resolves to.
            if (resolvedTypeName.Contains(hHR.fIHj(30968)) ||
                resolvedTypeName.Contains(hHR.fIHj(30992)) ||
                resolvedTypeName.Contains(hHR.fIHj(31004)) ||
                resolvedTypeName.Contains(hHR.fIHj(31026)))
                toreturn = TypeFromToken(16777220);
            else if (resolvedTypeName.Contains(hHR.fIHj(31064)))
                toreturn = TypeFromToken(33554760);
            else if (resolvedTypeName.Contains(hHR.fIHj(31098)))
                toreturn = TypeFromToken(33554755);
            else if (resolvedTypeName.Contains(hHR.fIHj(31124)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31146)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31170)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31192)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31212)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31228)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31254)) ||
                     resolvedTypeName.Contains(hHR.fIHj(31270)))
                toreturn = TypeFromToken(16777236);
            else if (resolvedTypeName.Contains(hHR.fIHj(31282)))
                toreturn = TypeFromToken(33554758);
            else if (resolvedTypeName.Contains(hHR.fIHj(31306)))
                toreturn = TypeFromToken(33554756);
            else if (resolvedTypeName.Contains(hHR.fIHj(31326)))
                toreturn = TypeFromToken(33554757);
            else if (resolvedTypeName.Contains(hHR.fIHj(31344)))
                toreturn = typeof (List<CalibrationPoint>);
            else if (resolvedTypeName.Contains(hHR.fIHj(31436)))
                toreturn = TypeFromToken(33554762);
            else if (resolvedTypeName.Contains(hHR.fIHj(31472)))
                toreturn = typeof (List<object>);

            // If neither the runtime lookup nor any substring matches, null is returned.
            return toreturn;
        }

        private static Type TypeFromToken(int token)
        {
            // qH9.H5WKnd turns the integer token into the RuntimeTypeHandle that
            // Type.GetTypeFromHandle needs.
            return Type.GetTypeFromHandle(qH9.H5WKnd(token));
        }
    }
}
