/*
 * Supplies a GLSL 1.30 program pair for drawing a line whose colour comes from the vertex colour
 * and whose opacity fades near both ends of the texture coordinate range. The constructor builds
 * the vertex shader and then the fragment shader into Shaders, and lists in Uniforms the uniform
 * names a caller is expected to set before drawing. The vertex stage passes the first texture
 * coordinate and the colour through unchanged, and the fragment stage turns texCoord.x into alpha.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Imaging;

namespace SylaNor.Maps.OTK
{
    public sealed class ShaderDashedLinePlain : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        #region uniform

        /// <summary>
        /// all uniform, to string set by user !
        /// </summary>
        public List<string> Uniforms { get; private set; }
        #endregion

        public ShaderDashedLinePlain()
        {
            Shaders = new List<Shader>() { CreateVertexShader(), CreateFragmentShader() };
            // Seven names in all; three of them are read from string resources instead of being
            // written as literals.
            Uniforms = new List<string>() { "clipStart", "clipEnd", StringResources.aJl2(48990), StringResources.aJl2(49040), "antialiasing", StringResources.aJl2(49090), "userAlpha"};
        }

        #region shaders

        private Shader CreateVertexShader()
        {
            // Relies on the fixed-function built-ins gl_ModelViewProjectionMatrix, gl_Vertex,
            // gl_MultiTexCoord0 and gl_Color, so it needs a context that still exposes them.
            string vertexShaderSource = @"#version 130
                uniform float clipStart;
                uniform float clipEnd;
                uniform float maxLengthRatio;
                uniform float fromZeroToOneFadeStart;
                uniform float fromOneToZeroFadeStart;
                uniform float patternSumLengthRatio;
                uniform float dashes[6];

                // Vertex/color for fragment shader
                varying vec4 frag_color;
                varying vec2 texCoord;

                 void main(void)
                {
                    gl_Position =  gl_ModelViewProjectionMatrix * gl_Vertex;
                    texCoord = gl_MultiTexCoord0.xy;
                    frag_color = gl_Color;    
                } 
                ";
            return new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader, vertexShaderSource);
        }

        private Shader CreateFragmentShader()
        {
            // Alpha follows texCoord.x: strictly between the two fade starts it is userAlpha, and
            // outside that band it rises as x*2*userAlpha below 0.5 and falls as (1-x)*2*userAlpha
            // from 0.5 up. A fade start of zero or less falls back to 0.9999 or 0.0001, which
            // leaves almost the whole line at full userAlpha. Example: fade starts 0.8 and 0.2,
            // userAlpha 0.8 and x 0.1 give alpha 0.1*0.8*2 = 0.16.
            string fragmentShaderSource = @"#version 130
                // maximum of 10 dashes as emergency
                uniform float clipStart;
                uniform float clipEnd;
                uniform float maxLengthRatio;
                uniform float patternSumLengthRatio;
                uniform float fromZeroToOneFadeStart;
                uniform float fromOneToZeroFadeStart;
                uniform float antialiasing;
                uniform float dashes[6];
                uniform float userAlpha;
        
                // realtive to maxLengthRatio, start will be scaled relative to maplongside * maxLengthRatio too
                float zeroToOneFadeStart = fromZeroToOneFadeStart>0?fromZeroToOneFadeStart:0.9999;
                float oneToZeroFadeStart = fromOneToZeroFadeStart>0?fromOneToZeroFadeStart:0.0001;
                
                varying vec2 texCoord;
                varying vec4 frag_color;
                void main()
                {
                  if(texCoord.x < zeroToOneFadeStart && texCoord.x > oneToZeroFadeStart)
                    gl_FragColor=vec4(frag_color.r, frag_color.g, frag_color.b, userAlpha);
                  else if(texCoord.x < 0.5)
                    gl_FragColor=vec4(frag_color.r, frag_color.g, frag_color.b, texCoord.x*userAlpha*2);
                  else 
                    gl_FragColor=vec4(frag_color.r, frag_color.g, frag_color.b, (1-texCoord.x)*userAlpha*2);
                }
            ";
            return new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader, fragmentShaderSource);
        }
        #endregion
    }
}
