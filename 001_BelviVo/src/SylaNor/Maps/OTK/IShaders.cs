using System.Collections.Generic;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A set of shader stages that ShaderProgram links, with the uniform names it looks up.
    /// </summary>
    public interface IShaders
    {
        List<Shader> Shaders { get; }
        List<string> Uniforms { get; }
    }
}
