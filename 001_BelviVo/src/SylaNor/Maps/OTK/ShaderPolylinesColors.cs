/*
 * Builds the program description for coloured polylines: vertex, geometry and fragment shaders
 * loaded from GLSL files, plus the names whose locations are looked up.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderPolylinesColors : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderPolylinesColors()
        {
            // Stages are listed in pipeline order, vertex, geometry and fragment, whatever order
            // the helper methods are declared in.
            Shaders = new List<Shader>
            {
                GetVertexShader(),
                GetGeometryShader(),
                GetFragmentShader()
            };
            // The list mixes the vertex inputs in_Position and in_Color with true uniforms such as
            // m_Matrix and u_Thick.
            Uniforms = new List<string>
            {
            "in_Position",
            "in_Color",
            "m_Matrix",
            "prev",
            "next",
            "u_Thick",
            "pixel",
            };

        }

        private Shader GetVertexShader()
        {
            // The files use the fixed ShaderLinesColor prefix, not the class name.
            return new Shader(ShaderType.VertexShader, $"ShaderLinesColor_vs.glsl");
        }

        private Shader GetFragmentShader()
        {
            return new Shader(ShaderType.FragmentShader, $"ShaderLinesColor_fs.glsl");
        }

        private Shader GetGeometryShader()
        {
            return new Shader(ShaderType.GeometryShader, $"ShaderLinesColor_gs.glsl");
        }
    }
}
