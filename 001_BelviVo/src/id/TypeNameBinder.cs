/*
 * Resolves the type names met during deserialization. It first tries Type.GetType on the combined
 * type and assembly name. If that fails, it maps the name by substring match to a fixed type.
 * Otherwise it returns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace id
{
    public class TypeNameBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The format string from Kc9.XpSl decides how typeName and assemblyName are joined,
            // and every later check matches against this joined text.
            String fullTypeName = String.Format(Kc9.XpSl(30532), typeName, assemblyName);
            Type type = Type.GetType(fullTypeName);
            if (type != null)
            {
                return type;
            }

            // The checks run top to bottom and the first matching fragment wins, so a name that
            // contains fragments from several branches gets the earliest branch's type.
            if (fullTypeName.Contains(Kc9.XpSl(30552)) || fullTypeName.Contains(Kc9.XpSl(30576)) || fullTypeName.Contains(Kc9.XpSl(30588)) || fullTypeName.Contains(Kc9.XpSl(30610)))
            {
                return TypeFromToken(16777220);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30648)))
            {
                return TypeFromToken(33554751);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30682)))
            {
                return TypeFromToken(33554746);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30708)) || fullTypeName.Contains(Kc9.XpSl(30730)) || fullTypeName.Contains(Kc9.XpSl(30754)) || fullTypeName.Contains(Kc9.XpSl(30776)) || fullTypeName.Contains(Kc9.XpSl(30796)) || fullTypeName.Contains(Kc9.XpSl(30812)) || fullTypeName.Contains(Kc9.XpSl(30838)) || fullTypeName.Contains(Kc9.XpSl(30854)))
            {
                return TypeFromToken(16777236);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30866)))
            {
                return TypeFromToken(33554749);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30890)))
            {
                return TypeFromToken(33554747);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30910)))
            {
                return TypeFromToken(33554748);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(30928)))
            {
                // This branch and the List<object> branch return a closed generic type directly
                // rather than resolving a token.
                return typeof(List<Qv7.Declares.CalibrationPoint>);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(31020)))
            {
                return TypeFromToken(33554753);
            }
            else if (fullTypeName.Contains(Kc9.XpSl(31056)))
            {
                return typeof(List<object>);
            }

            // Here type is still null, so an unmatched name returns null and the formatter falls
            // back to its own type lookup.
            return type;
        }

        /// <summary>
        /// Turns a metadata token into a Type through the runtime handle that tcp.DYc9Rq returns
        /// for it.
        /// </summary>
        private static Type TypeFromToken(int token)
        {
            return Type.GetTypeFromHandle(tcp.DYc9Rq(token));
        }
    }
}
