/*
 * Describes a two-stage textured program, a vertex and a fragment shader, whose GLSL file names
 * come from the class name.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderTextureLightFog : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderTextureLightFog()
        {
            Shaders = new List<Shader>
            {
                GetVertexShader(),
                GetFragmentShader(),
            };
            // hillShadeMode, useFog and scale are the uniforms this program adds to the position
            // and colour inputs.
            Uniforms = new List<string>
            {
            "in_Position",
            "in_Color",
            "hillShadeMode",
            "useFog",
            "scale",
            };
        }

        private Shader GetVertexShader()
        {
            // Because of nameof, this loads ShaderTextureLightFog_vs.glsl and follows any rename
            // of the class.
            return new Shader(ShaderType.VertexShader, $"{nameof(ShaderTextureLightFog)}_vs.glsl");
        }

        private Shader GetFragmentShader()
        {
            return new Shader(ShaderType.FragmentShader, $"{nameof(ShaderTextureLightFog)}_fs.glsl");
        }
    }
}
