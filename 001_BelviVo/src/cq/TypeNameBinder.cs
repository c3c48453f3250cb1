/*
 * Maps serialized assembly and type names to runtime types. BindToType first joins both names into
 * one string and tries Type.GetType on it. If that fails, it tests the string against a fixed
 * sequence of fragments; the first fragment found picks the result, so the order of the checks
 * matters. Most matches yield a type through TypeFromToken, two yield closed List types, and a
 * name that matches nothing yields null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace cq
{
    public class TypeNameBinder : SerializationBinder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override Type BindToType(string assemblyName, string typeName)
            {
                String fullName = String.Format(QCu.rDrO(15174), typeName, assemblyName);
                // Direct resolution comes first; the fragment checks run only when this returns
                // null.
                Type type = Type.GetType(fullName);
                if (type != null)
                {
                    return type;
                }

                // Contains checks substrings, so a name that holds fragments from several groups
                // resolves to whichever group is tested first.
                if (fullName.Contains(QCu.rDrO(15194))
                    || fullName.Contains(QCu.rDrO(15218))
                    || fullName.Contains(QCu.rDrO(15230))
                    || fullName.Contains(QCu.rDrO(15252)))
                {
                    return TypeFromToken(16777220);
                }

                if (fullName.Contains(QCu.rDrO(15290)))
                {
                    return TypeFromToken(33554876);
                }

                if (fullName.Contains(QCu.rDrO(15324)))
                {
                    return TypeFromToken(33554871);
                }

                if (fullName.Contains(QCu.rDrO(15350))
                    || fullName.Contains(QCu.rDrO(15372))
                    || fullName.Contains(QCu.rDrO(15396))
                    || fullName.Contains(QCu.rDrO(15418))
                    || fullName.Contains(QCu.rDrO(15438))
                    || fullName.Contains(QCu.rDrO(15454))
                    || fullName.Contains(QCu.rDrO(15480))
                    || fullName.Contains(QCu.rDrO(15496)))
                {
                    return TypeFromToken(16777236);
                }

                if (fullName.Contains(QCu.rDrO(15508)))
                {
                    return TypeFromToken(33554874);
                }

                if (fullName.Contains(QCu.rDrO(15532)))
                {
                    return TypeFromToken(33554872);
                }

                if (fullName.Contains(QCu.rDrO(15552)))
                {
                    return TypeFromToken(33554873);
                }

                if (fullName.Contains(QCu.rDrO(15570)))
                {
                    return typeof(List<Qv7.Declares.CalibrationPoint>);
                }

                if (fullName.Contains(QCu.rDrO(15662)))
                {
                    return TypeFromToken(33554878);
                }

                if (fullName.Contains(QCu.rDrO(15698)))
                {
                    return typeof(List<object>);
                }

                // For a SerializationBinder, returning null leaves the formatter to resolve the
                // type in its default way.
                return null;
            }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public TypeNameBinder()
            {
            	vCe.mmEtMz();
            }

            /// <summary>
            /// The integer token is passed to AC4.DmEtk8, and the handle it returns is turned into
            /// a Type.
            /// </summary>
            private static Type TypeFromToken(int token)
            {
                return Type.GetTypeFromHandle(AC4.DmEtk8(token));
            }
        }
}
