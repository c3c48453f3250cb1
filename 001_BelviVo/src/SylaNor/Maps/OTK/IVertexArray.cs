/*
 * Contract for a disposable vertex array with buffer lifecycle, shader binding, rendering and a
 * bounding box.
 */
using System;

namespace SylaNor.Maps.OTK;

public interface IVertexArray:IDisposable
{
    void Render();
    void Bind(ShaderProgram shaderprog);
    void CreateBuffers();
    void DeleteBuffers();
    void UpdateBuffers();
    Type IShaderType { get;set;}
    VertexesBoundingBox BoundingBox { get;}
    int CountVertex { get;}
    bool IsDisposed { get;}
}
