/*
 * Describes a three-stage polyline program: vertex, geometry and fragment shaders, plus the names
 * whose locations are looked up. It adds a "z" name that the coloured polyline variant does not
 * list.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderPolylinesUni : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderPolylinesUni()
        {
            Shaders = new List<Shader>
            {
                GetVertexShader(),
                GetGeometryShader(),
                GetFragmentShader()
            };


            // Same names as the coloured polyline variant, plus "z".
            Uniforms = new List<string>
            {
                "in_Position",
                "in_Color",
                "m_Matrix",
                "prev",
                "next",
                "u_Thick",
                "pixel",
                "z",
            };
        }


        private Shader GetVertexShader()
        {
            // The file name comes from nameof, so renaming the class changes which GLSL file is
            // loaded, for example ShaderPolylinesUni_vs.glsl.
            return new Shader(ShaderType.VertexShader, $"{nameof(ShaderPolylinesUni)}_vs.glsl");
        }

        private Shader GetFragmentShader()
        {
            return new Shader(ShaderType.FragmentShader, $"{nameof(ShaderPolylinesUni)}_fs.glsl");
        }

        private Shader GetGeometryShader()
        {
            return new Shader(ShaderType.GeometryShader, $"{nameof(ShaderPolylinesUni)}_gs.glsl");
        }
    }
}
