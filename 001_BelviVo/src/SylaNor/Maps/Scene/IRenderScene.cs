/*
 * Contract for a scene of drawable entities, such as styled points with text, point lists, images
 * and paths with fill and pen styles, that can be cleared, configured by settings, exported with
 * map export parameters, or rendered asynchronously into an image renderer under a cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using OpenTK;
using LanraVia.Db;
using LanraVia.Qmv;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene;

public interface IRenderScene
{
    /// <summary>
    /// The key matches the one given to the AddEntity overloads that take a cache key.
    /// </summary>
    void RemoveEntity(int cachekey);
    void AddEntity(int linestylecolor, float x, float y, SingleStyle sw, string text);
    void AddEntity(int cachekey, float[] pointlist_x, float[] pointlist_y, SingleStyle s, string nameid, int[] texturearray, bool textAsTextpath = false);
    void AddEntity(int cachekey, float x, float y, float width, float height, PixelImage image32Channel4, bool textAsTextpath = false);
    void AddEntity(int cachekey, float[] arc13path, float[] arc13point, SingleStyle ssfill, SingleStyle sspen, DrawingEntityType entityType);
    void ApplySettings(float pitchX, VecmapSettings settings);
    void ExportScene(MapExportParameter parameter);
    void Clear();
    Task RenderImageAsync(IGraphicsRendererImg32 pictureBoxRender, CancellationToken cancellationToken);
}
