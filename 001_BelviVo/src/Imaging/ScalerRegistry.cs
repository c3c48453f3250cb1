/*
 * Downscales images by nearest neighbour, choosing a copy routine by primitive element type. The
 * type initializer fills a table mapping byte, short, int, float and double to handlers.
 * DispatchScale checks that source and destination colour layouts fully match, finds the handler
 * for the source's primitive type and runs it. ScaleToNew and ScaleToArray allocate a
 * height-by-width destination, wrap it with ImageFactory.Create and call DispatchScale. Each
 * handler walks the destination row by row and copies every field of the nearest source pixel.
 */
using System;
using System.Collections.Generic;

namespace Imaging
{
    // Image processing implementation
    internal abstract class ScalerRegistry
    {
        /// <summary>
        /// Keyed by the type that ColorInfo.PrimitiveType reports, and read only by DispatchScale;
        /// five distinct keys are added once, and Add would throw on a repeated type.
        /// </summary>
        private static Dictionary<Type, ScaleHandler> handlers;
        /// <summary>
        /// A handler reads from the first image and writes every pixel of the second; DispatchScale
        /// checks that their layouts match before calling one.
        /// </summary>
        private delegate void ScaleHandler(IRasterImage image, IRasterImage destImage);

        static ScalerRegistry()
        {
            // init delegates
            handlers = new Dictionary<Type, ScaleHandler>();
            handlers.Add(typeof(byte), ScaleBytes);
            handlers.Add(typeof(short), ScaleInt16);
            handlers.Add(typeof(int), ScaleInt32);
            handlers.Add(typeof(float), ScaleSingle);
            handlers.Add(typeof(double), ScaleDouble);
        }

        // 通用泛型方法
        internal static ArrayBox<TPixel> ScaleToNew<TPixel>(ArrayBox<TPixel> source, IntSize size)
            where TPixel : struct, IPixelValue
        {
            // The array is sized rows first, then columns, so GetHeight gives the first dimension
            // and Width the second.
            ArrayBox<TPixel> result = ImageFactory.Create<TPixel>(new TPixel[size.GetHeight(), size.Width]);
            DispatchScale(source, result);
            return result;
        }
        /// <summary>
        /// 返回二维矩阵类型
        /// </summary>
        internal static TPixel[,] ScaleToArray<TPixel>(object source, IntSize size)
            where TPixel : struct, IPixelValue
        {
            TPixel[,] result = new TPixel[size.GetHeight(), size.Width];
            // Both wraps sit in using blocks; the plain result array is returned, and the boxes
            // are disposed as control leaves the blocks.
            using (ArrayBox<TPixel> src = ImageFactory.Create<TPixel>(source))
            {
                using (ArrayBox<TPixel> dst = ImageFactory.Create<TPixel>(result))
                {
                    DispatchScale(src, dst);
                    return result;
                }
            }
        }

        internal static void DispatchScale(object source, object dest)
        {
            // The layouts must match in every respect, because handlers copy field values
            // unchanged and take the field count and pixel size from the source while writing into
            // the destination.
            if (((IRasterImage)source).ColorInfo.IsLayoutMatch(((IRasterImage)dest).ColorInfo, TypeLayout.LayoutMatchMode.All))
            {
                // Only the source picks the handler; after the layout check its primitive type
                // also describes the destination.
                Type type = ((IRasterImage)source).ColorInfo.PrimitiveType();
                ScaleHandler handler;
                if (!handlers.TryGetValue(type, out handler))
                {
                    // Any primitive type outside the five registered ones ends here.
                    throw new Exception(string.Format(StringResources.Lookup(5900), type));
                }

                handler(((IRasterImage)source), ((IRasterImage)dest));
            }
            else
            {
                throw new Exception(StringResources.Lookup(5696));
            }
        }

        private static void ScaleBytes(IRasterImage source, IRasterImage dest)
        {
            unsafe
            {
                //nearest neighbor interpolation
                float rowZoom = (float)source.Width / dest.Width;    //the scale between old and new image  
                // rowZoom is source width over destination width and is applied to columns;
                // colZoom is source height over destination height and is applied to rows.
                // Example: 400 wide to 100 wide gives 4, so destination column 3 reads source
                // column (int)(3*4)=12, and the casts always round down.
                float colZoom = (float)source.Height / dest.Height;
                int destHeight = dest.Height;
                int destWidth = dest.Width;
                byte* destData = (byte*)dest.ImageData;
                int fieldCount = source.ColorInfo.FieldCount();
                // Stride is in bytes and may exceed what the pixels need, and ComputeTotalSize is
                // treated as bytes per pixel. Example: stride 304, width 100 and 3-byte pixels
                // leave 4 padding bytes after each row.
                int rowPadding = dest.Stride - destWidth * source.ColorInfo.ComputeTotalSize();// 扫描线，每行stride

                for (int destRow = 0; destRow < destHeight; destRow++)
                {
                    //原始相对位置的Y坐标 向下取整
                    byte* row = (byte*)(source.GetData((int)(destRow * colZoom)));

                    //原始相对位置的X坐标 向下取整
                    for (int destColumn = 0; destColumn < destWidth; destColumn++)
                    {
                        // Source pixels are fieldCount elements apart, so the truncated source
                        // column is multiplied by fieldCount to reach that pixel's first field.
                        byte* pixel = row + fieldCount * (int)(destColumn * rowZoom);
                        for (int field = 0; field < fieldCount; field++)
                        {
                            // Each field is copied as it is, with no interpolation or averaging
                            // between neighbouring pixels.
                            destData[field] = pixel[field];
                        }
                        destData += fieldCount;
                    }
                    // Skipping the padding puts the next write at the start of the next
                    // destination row; without it, rows would drift by the padding each line.
                    destData = (byte*)((byte*)destData + rowPadding);
                }
            }
        }

        /// <summary>
        /// Follows the same walk as ScaleBytes with 16-bit elements; steps on short* count
        /// elements, so each field step covers two bytes.
        /// </summary>
        private static void ScaleInt16(IRasterImage source, IRasterImage dest)
        {
            unsafe
            {
                //nearest neighbor interpolation
                int rowPadding;
                int fieldCount;
                float rowZoom = (float)source.Width / (float)dest.Width;    //the scale between old and new image  
                float colZoom = (float)source.Height / (float)dest.Height;
                int newHeight = dest.Height;
                int newWidth = dest.Width;

                short* newData = (short*)dest.ImageData;

                //dest offset of per line per row.
                rowPadding = dest.Stride - newWidth * source.ColorInfo.ComputeTotalSize();

                fieldCount = source.ColorInfo.FieldCount();

                for (int j = 0; j < newHeight; j++)
                {
                    // The source row index is the destination row times colZoom, truncated, and
                    // GetData's pointer is read as short elements.
                    short* row = (short*)(source.GetData((int)(j * colZoom)));
                    for (int i = 0; i < newWidth; i++)
                    {
                        // The offset is in shorts, so fieldCount times the source column lands on
                        // the pixel's first 16-bit field.
                        short* pixel = row + fieldCount * (int)(i * rowZoom);
                        for (int field = 0; field < fieldCount; field++)
                        {
                            newData[field] = pixel[field];
                        }
                        newData += fieldCount;
                    }
                    // rowPadding is in bytes, so the pointer is moved as byte* before being cast
                    // back.
                    newData = (short*)((byte*)newData + rowPadding);//切换下一行
                }
            }
        }

        /// <summary>
        /// Follows the same nearest-neighbour walk as ScaleInt16, with 32-bit int elements; only
        /// the pointer type and so the element step differ.
        /// </summary>
        private static void ScaleInt32(IRasterImage source, IRasterImage dest)
        {
            unsafe
            {
                //nearest neighbor interpolation
                int rowPadding;
                int fieldCount;

                float rowZoom = (float)source.Width / (float)dest.Width;    //the scale between old and new image  
                float colZoom = (float)source.Height / (float)dest.Height;
                int newHeight = dest.Height;
                int newWidth = dest.Width;

                int* newData = (int*)dest.ImageData;

                //dest offset of per line per row.
                rowPadding = dest.Stride - newWidth * source.ColorInfo.ComputeTotalSize();

                fieldCount = source.ColorInfo.FieldCount();

                for (int j = 0; j < newHeight; j++)
                {
                    // The destination row is mapped down to a source row, and its data is read as
                    // int elements.
                    int* row = (int*)(source.GetData((int)(j * colZoom)));
                    for (int i = 0; i < newWidth; i++)
                    {
                        int* pixel = row + fieldCount * (int)(i * rowZoom);
                        for (int field = 0; field < fieldCount; field++)
                        {
                            newData[field] = pixel[field];
                        }
                        // Advancing by fieldCount ints moves the write pointer past one whole
                        // destination pixel.
                        newData += fieldCount;
                    }
                    // rowPadding is in bytes, so it is added through a byte* view of the pointer.
                    newData = (int*)((byte*)newData + rowPadding);//切换下一行
                }
            }
        }

        /// <summary>
        /// Follows the same nearest-neighbour walk with 32-bit float elements; values are copied,
        /// never rounded or converted.
        /// </summary>
        private static void ScaleSingle(IRasterImage source, IRasterImage dest)
        {
            unsafe
            {
                //nearest neighbor interpolation
                int rowPadding;
                int fieldCount;
                float rowZoom = (float)source.Width / (float)dest.Width;    //the scale between old and new image  
                float colZoom = (float)source.Height / (float)dest.Height;
                int newHeight = dest.Height;
                int newWidth = dest.Width;

                float* newData = (float*)dest.ImageData;

                //dest offset of per line per row.
                rowPadding = dest.Stride - newWidth * source.ColorInfo.ComputeTotalSize();

                fieldCount = source.ColorInfo.FieldCount();

                for (int j = 0; j < newHeight; j++)
                {
                    // The truncated source row j*colZoom supplies the float fields for the whole
                    // destination row.
                    float* row = (float*)(source.GetData((int)(j * colZoom)));
                    for (int i = 0; i < newWidth; i++)
                    {
                        float* pixel = row + fieldCount * (int)(i * rowZoom);
                        for (int field = 0; field < fieldCount; field++)
                        {
                            newData[field] = pixel[field];
                        }
                        newData += fieldCount;
                    }
                    // rowPadding is in bytes, so it is added through a byte* view of the pointer.
                    newData = (float*)((byte*)newData + rowPadding);//切换下一行
                }
            }
        }

        /// <summary>
        /// Follows the same nearest-neighbour walk with 64-bit double elements; each field step on
        /// double* covers eight bytes.
        /// </summary>
        private static void ScaleDouble(IRasterImage source, IRasterImage dest)
        {
            unsafe
            {
                //nearest neighbor interpolation
                int rowPadding;
                int fieldCount;

                float rowZoom = (float)source.Width / (float)dest.Width;    //the scale between old and new image  
                float colZoom = (float)source.Height / (float)dest.Height;
                int newHeight = dest.Height;
                int newWidth = dest.Width;

                double* newData = (double*)dest.ImageData;

                //dest offset of per line per row.
                rowPadding = dest.Stride - newWidth * source.ColorInfo.ComputeTotalSize();

                fieldCount = source.ColorInfo.FieldCount();

                for (int j = 0; j < newHeight; j++)
                {
                    // The truncated source row for destination row j supplies the double fields
                    // for that row.
                    double* row = (double*)(source.GetData((int)(j * colZoom)));
                    for (int i = 0; i < newWidth; i++)
                    {
                        double* pixel = row + fieldCount * (int)(i * rowZoom);
                        for (int field = 0; field < fieldCount; field++)
                        {
                            newData[field] = pixel[field];
                        }
                        // Moving past one pixel's doubles keeps the write pointer in step with the
                        // destination column.
                        newData += fieldCount;
                    }
                    // rowPadding is in bytes, so it is added through a byte* view of the pointer.
                    newData = (double*)((byte*)newData + rowPadding);//切换下一行
                }
            }
        }
    }
}
