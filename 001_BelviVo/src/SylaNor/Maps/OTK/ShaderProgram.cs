using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Wraps one linked OpenGL program and the uniform locations found for it at link time. Every
    /// call goes to OpenGL, so a GL context must be current on the calling thread.
    /// </summary>
    public sealed class ShaderProgram
    {
        private int _handle;
        private Dictionary<string, int> _uniformLocations;

        /// <summary>
        /// The attribute names of the line shader sets (see ShaderPolylinesUni, ShaderPolylinesColors).
        /// </summary>
        public const string VertexPosition = "in_Position";
        public const string VertexColour = "in_Color";

        #region Ctors

        /// <summary>
        /// Creates an OpenGL shader program and assigns the specified shaders to it.
        /// </summary>
        public ShaderProgram(IShaders shaders)
        {
            InitializeRuntime();
            _handle = GL.CreateProgram();

            foreach (Shader shader in shaders.Shaders)
                GL.AttachShader(_handle, shader.Handle);

            // Check that the linking opration succeeded.
            GL.LinkProgram(_handle);
            // A non-empty info log only stops in the debugger, and only if one is attached.
            // Otherwise the constructor goes on and throws nothing, even if linking failed.
            GL.GetProgramInfoLog(_handle, out string infoLog);
            if (!string.IsNullOrEmpty(infoLog) && Debugger.IsAttached)
                Debugger.Break();

            // Link uniforms.
            _uniformLocations = new Dictionary<string, int>();
            // Only the names listed in shaders.Uniforms are cached. A name the linker dropped or
            // never saw returns -1 and is left out, so later SetUniform calls for it do nothing.
            foreach (string uniform in shaders.Uniforms)
            {
                int uniform_handle = QueryUniformLocation(_handle, uniform);
                if (uniform_handle < 0)
                    HelperOGL.DoNothing();
                else
                    _uniformLocations.Add(uniform, uniform_handle);
            }

            // Once linked, the program no longer needs its shader objects, so they are detached
            // and deleted here. After this their handles cannot be attached to another program.
            foreach (Shader shader in shaders.Shaders)
            {
                GL.DetachShader(_handle, shader.Handle);
                GL.DeleteShader(shader.Handle);
            }
        }
        #endregion

        #region Publics
        /// <summary>
        /// Gets the location of a shader parameter ( attributes only ).
        /// </summary>
        public int GetAttribLocation(string parameter)
        {
            // Asks OpenGL on every call rather than using the cache. Returns -1 for a name the
            // linked program does not use.
            return QueryAttribLocation(_handle, parameter);
        }

        /// <summary>
        /// Gets the location of a shader parameter ( uniforms only ).
        /// </summary>
        public int GetUniformLocation(string parameter)
        {
            // Asks OpenGL directly, so this also finds uniforms that were not listed in
            // shaders.Uniforms. Returns -1 if the name is not used.
            return QueryUniformLocation(_handle, parameter);
        }

        /// <summary>
        /// A bound location only takes effect the next time this program is linked.
        /// </summary>
        public void BindAttributeLocation(int location, string name)
        {
            BindAttributeNative(_handle, location, name);
        }

        /// <summary>
        /// Sets the current <see cref="ShaderProgram"/> as the current OpenGL program state.
        /// </summary>
        public void UseProgram()
        {
            GL.UseProgram(_handle);
        }

        /// <summary>
        /// Applies the specified shader uniform list.
        /// </summary>
        /// <param name="uniforms">An array of strings representing the shader uniform parameter names, and an object[] array representing the shader uniform parameter values.</param>
        /// <remarks><b>The current shader needs to be active before invoking this method. If the current shader isn't active, this method might have undefined behavior.</b></remarks>
        public void SetUniforms(List<Tuple<string, object>> uniforms, params Tuple<string, object>[] optional_shader_params)
        {
            // Make this shader active.
            UseProgram();

            //uniform shader parameters
            foreach (Tuple<string, object> t in uniforms)
                if (_uniformLocations.ContainsKey(t.Item1))
                    SetUniform(t.Item1, t.Item2);

            // Optional parameters are applied after the list, so a name that appears in both ends
            // up with the optional value.
            foreach (Tuple<String, Object> t in optional_shader_params)
                if (_uniformLocations.ContainsKey(t.Item1))
                    SetUniform(t.Item1, t.Item2);
        }

        /// <summary>
        /// Sends a parameter to the shader program.
        /// </summary>
        /// <param name="name">The name of the parameter to send.</param>
        /// <param name="value">The value of the parameter to send.</param>
        /// <remarks><b>The current shader needs to be active before invoking this method.</b> If the current shader isn't active, this method might behave unexpectedly.</remarks>
        public void SetUniform(string name, object value)
        {
            // Names without a cached location are skipped without error.
            if (!_uniformLocations.ContainsKey(name))
                return;

            int temp_location = _uniformLocations[name];

            // The boxed value's exact type picks the GL call. Any other type, such as double, long
            // or Vector3d, sends nothing and raises no error.
            if (value is Matrix4)
            {
                OpenTK.Matrix4 mat4 = (Matrix4)value;
                GL.UniformMatrix4(temp_location, false, ref mat4);
            }
            else if (value is Matrix2)
            {
                OpenTK.Matrix2 mat2 = (Matrix2)value;
                GL.UniformMatrix2(temp_location, false, ref mat2);
            }
            else if (value is Vector2)
            {
                SetUniform2Native(temp_location, (Vector2)value);
            }
            else if (value is Vector3)
            {
                GL.Uniform3(temp_location, (Vector3)value);
            }
            else if (value is Vector4)
            {
                SetUniform4Native(temp_location, (Vector4)value);
            }
            else if (value is int)
            {
                SetUniformIntNative(temp_location, (int)value);
            }
            else if (value is float)
            {
                SetUniformFloatNative(temp_location, (float)value);
            }

            HelperOGL.DoNothing();
        }

        #endregion

        #region Cleanup

        public void DeleteProgram()
        {
            // OpenGL never uses 0 as a program name.
            if (_handle != 0)
                GL.DeleteProgram(_handle);
        }

        #endregion

        #region Non publics
        internal static void InitializeRuntime()
        {
            Imaging.Bootstrap.HvQyAz();
        }
        internal static int CreateProgramNative()
        {
            return GL.CreateProgram();
        }
        internal static void AttachShaderNative(int program, int shader)
        {
            GL.AttachShader(program, shader);
        }
        internal static void LinkProgramNative(int program)
        {
            GL.LinkProgram(program);
        }
        internal static bool IsNullOrEmptyName(object name)
        {
            return string.IsNullOrEmpty((string)name);
        }
        internal static int GetShaderHandle(object shader)
        {
            return ((Shader)shader).Handle;
        }
        internal static void DetachShaderNative(int program, int shader)
        {
            GL.DetachShader(program, shader);
        }
        internal static void DeleteShaderNative(int shader)
        {
            GL.DeleteShader(shader);
        }
        internal static int QueryAttribLocation(int program, object name)
        {
            return GL.GetAttribLocation(program, (string)name);
        }
        internal static int QueryUniformLocation(int program, object name)
        {
            return GL.GetUniformLocation(program, (string)name);
        }
        internal static void BindAttributeNative(int program, int location, object name)
        {
            GL.BindAttribLocation(program, location, (string)name);
        }
        internal static void SetUniform2Native(int location, OpenTK.Vector2 value)
        {
            GL.Uniform2(location, value);
        }
        internal static void SetUniform4Native(int location, OpenTK.Vector4 value)
        {
            GL.Uniform4(location, value);
        }
        internal static void SetUniformIntNative(int location, int value)
        {
            GL.Uniform1(location, value);
        }
        internal static void SetUniformFloatNative(int location, float value)
        {
            GL.Uniform1(location, value);
        }
        #endregion
    }
}
