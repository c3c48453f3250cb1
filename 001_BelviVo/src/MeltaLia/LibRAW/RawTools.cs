/*
 * Converts camera RAW files into images through the native LibRaw C API exposed by RAWLib.
 * RawToImage runs one native handle through a fixed sequence: init, set demosaic, open, unpack,
 * dcraw_process, make_mem_image. It then copies the in-memory RGB buffer out of unmanaged memory
 * into an RgbImage, and its finally block releases both native objects. Test_1 and Main_0 follow
 * the same open, unpack and process order on a hard-coded file. Test_1 has LibRaw write a TIFF,
 * while Main_0 also prints library, camera, lens and decoder metadata, saves a JPEG through
 * System.Drawing and then writes a TIFF. Each method creates and closes its own handle, so no
 * native state is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Imaging;

namespace MeltaLia.LibRAW
{
    internal class RawTools
    {
        //=====================================================================================
        public static RgbImage RawToImage(string file)
        {
            // Both handles start at IntPtr.Zero so the finally block sees a defined value even
            // when an earlier step throws before assigning them.
            IntPtr Raw = IntPtr.Zero;
            IntPtr Img = IntPtr.Zero;
            try
            {
                Raw = RAWLib.libraw_init(RAWLib.LibRaw_init_flags.LIBRAW_OPTIONS_NONE);
                // LibRaw reads processing options when dcraw_process runs, so the demosaic choice
                // has to be stored on the handle beforehand; setting it before open is enough.
                RAWLib.libraw_set_demosaic(Raw, RAWLib.LibRaw_interpolation_quality.LINEAR);
                RAWLib.LibRaw_errors rt = RAWLib.libraw_open_file(Raw, file);
                // Each LibRaw step returns a LibRaw_errors code, and any non-success throws with
                // the library's own message text; the finally block still releases the handle.
                if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS) throw new Exception("Can't open RAW file: "
                                                                  + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));

                // unpack decodes the sensor data and must come after open; dcraw_process then
                // demosaics and colour-processes it, and make_mem_image depends on that result.
                rt = RAWLib.libraw_unpack(Raw);
                if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS) throw new Exception("Can't unpack RAW file: "
                                                                  + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
                rt = RAWLib.libraw_dcraw_process(Raw);
                if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS) throw new Exception("Can't process RAW file: "
                                                                  + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));

                int ErrC = 0;
                // make_mem_image allocates a separate processed-image block and reports failure
                // through ErrC rather than a return code, so both ErrC and a null pointer are
                // checked, and the message comes from strerror instead of libraw_strerror.
                Img = RAWLib.libraw_dcraw_make_mem_image(Raw, ref ErrC);
                if (ErrC != 0 || Img == IntPtr.Zero) throw new Exception("Can't make image from RAW file: "
                                                                  + Marshal.PtrToStringAnsi(RAWLib.strerror(ErrC)));

                RAWLib.libraw_processed_image_t processed = default;

                // PtrToStructure copies only the marshalled header fields, so the pixel payload is
                // fetched separately below from the unmanaged memory that follows.
                processed = Marshal.PtrToStructure<RAWLib.libraw_processed_image_t>(Img);

                // The managed data array is resized to data_size so it can receive every payload
                // byte.
                Array.Resize(ref processed.data, (int)processed.data_size);
                {
                    IntPtr dataPointer = Img;
                    // OffsetOf gives the byte offset of the data field in the marshalled layout,
                    // and adding it to Img addresses the first pixel byte of the native block.
                    IntPtr dp = Marshal.OffsetOf(typeof(RAWLib.libraw_processed_image_t), nameof(RAWLib.libraw_processed_image_t.data));
                    Marshal.Copy(dataPointer + dp.ToInt32(), processed.data, 0, (int)processed.data_size);
                }

                // Row length in bytes is width × colors × bytes per sample; for example 4000 × 3 ×
                // (8 / 8) = 12000, while 16-bit output gives 24000.
                int strd = processed.width * processed.colors * (processed.bits / 8);
                var dst = new byte[strd];
                var srcs = new byte[0];
                var bitmap_data = new List<byte>();
                // Rows are appended one by one into a list; srcs is empty, so rows end up back to
                // back and the list holds height × strd bytes, for example 3000 × 12000 =
                // 36,000,000.
                for (int row = 0; row < processed.height; row++)
                {
                    System.Buffer.BlockCopy(processed.data, strd * row, dst, 0, strd);

                    bitmap_data.AddRange(dst);
                    bitmap_data.AddRange(srcs);
                }

                // pixelBytes is the byte size of an RgbImage at three bytes per pixel. The guard
                // rejects non-positive sizes and any data_size larger than that destination or
                // than the gathered bytes, so the copy below never requests more than either side
                // holds. A 4000 × 3000 image allows 36,000,000 bytes, so 16-bit output reporting
                // 72,000,000 stops here.
                long pixelBytes = (long)processed.width * processed.height * 3;
                if (processed.width <= 0 || processed.height <= 0
                    || (long)processed.data_size > pixelBytes || (long)processed.data_size > bitmap_data.Count)
                    throw new Exception("Can't convert RAW file: unexpected image size");

                RgbImage image = new RgbImage((int)processed.width, (int)processed.height);

                // The wrapper exposes an ImageData pointer into the image's pixel array for the
                // copy and is disposed as soon as the copy ends.
                using (ArrayBox<RgbTriple<byte>> pixels = ImageFactory.WrapArray<RgbTriple<byte>>(image.GetPixels()))
                {
                    // Bytes are copied unchanged, in the channel order LibRaw produced.
                    Marshal.Copy(bitmap_data.ToArray(), 0, pixels.ImageData, (int)processed.data_size);
                }

                image.ApplyTransform(false, true);

                return image;
            }
            catch (Exception)
            {
                // A bare throw passes the original exception and stack trace to the caller, and
                // the finally block still runs first.
                throw;
            }
            finally
            {
                // The processed image is released before the handle it was made from, on success
                // and on failure alike.
                RAWLib.libraw_dcraw_clear_mem(Img);
                RAWLib.libraw_close(Raw);
            }
        }

        /// <summary>
        /// Processes a fixed RAW file with default demosaicing and lets LibRaw's own writer produce
        /// a TIFF at a fixed path, then waits for a key.
        /// </summary>
        public static void Test_1()
        {
            IntPtr Raw;
            Raw = RAWLib.libraw_init(RAWLib.LibRaw_init_flags.LIBRAW_OPTIONS_NONE);
            // The TIFF output setting makes ppm_tiff_writer produce TIFF rather than PPM;
            // no_auto_bright 0 leaves automatic brightening on.
            RAWLib.libraw_set_output_tif(Raw, RAWLib.LibRaw_output_formats.TIFF);
            RAWLib.libraw_set_no_auto_bright(Raw, 0);
            string file = @"C:\Users\photouser\Pictures\Camera Roll\iPhone_base_camera_RAW (DNG).DNG";
            RAWLib.LibRaw_errors rt = RAWLib.libraw_open_file(Raw, file);

            if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS)
            {
                // Only open failures are reported here, and the handle is closed before returning.
                Console.WriteLine("Can't open RAW file: " + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
                RAWLib.libraw_close(Raw);
                return;
            }

            rt = RAWLib.libraw_unpack(Raw);
            rt = RAWLib.libraw_dcraw_process(Raw);

            rt = RAWLib.libraw_dcraw_ppm_tiff_writer(Raw, @"Y:\w155.tiff");
            RAWLib.libraw_close(Raw);
            Console.ReadKey();
        }

        /// <summary>
        /// Console diagnostic routine that replaces args with one fixed path, prints metadata,
        /// converts the image and writes JPEG and TIFF files beside the input.
        /// </summary>
        static void Main_0(string[] args)
        {
            IntPtr Raw;
            IntPtr Img;
            RAWLib.LibRaw_errors rt;
            RAWLib.libraw_iparams_t IParam;
            RAWLib.libraw_imgother_t ImgOthr;
            RAWLib.libraw_lensinfo_t LensInfo;

            IntPtr DecoderInfo, Decoders;
            RAWLib.libraw_decoder_info_t dInfo;

            Console.OutputEncoding = Encoding.UTF8;
            const string file = @"C:\Users\photouser\Pictures\Camera Roll\iPhone_base_camera_RAW (DNG).DNG";
            args = new string[] { file };

            if (args.Length == 0)
            {
                string Exe = Assembly.GetExecutingAssembly().Location;
                Console.WriteLine("No RAW file given");
                Console.WriteLine("Usage: " + Exe + " [RAW file]");
                Environment.Exit(0);
            }

            if (!File.Exists(args[0]))
            {
                Console.WriteLine("File not found: " + args[0]);
                Environment.Exit(0);
            }

            Raw = RAWLib.libraw_init(RAWLib.LibRaw_init_flags.LIBRAW_OPTIONS_NONE);
            Console.WriteLine("libraw_version: " + Marshal.PtrToStringAnsi(RAWLib.libraw_version()));
            Console.WriteLine("versionNumber: " + RAWLib.libraw_versionNumber());
            Console.WriteLine("capabilies: " + RAWLib.libraw_capabilities());
            Console.WriteLine("libraw_cameraCount: " + RAWLib.libraw_cameraCount());
            Console.WriteLine("cameraList: " + 10);

            Decoders = RAWLib.libraw_cameraList();

            // The camera list is an array of C string pointers, and only its first 10 entries are
            // printed; each entry is read at 8 × i bytes, which matches pointer size in a 64-bit
            // process.
            for (int i = 0; i < 10; i++)
            {
                var s1 = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(Decoders, 8 * i));
                Console.WriteLine(s1);
            }

            // All of these options must be stored before dcraw_process. BPS8 makes every sample
            // one byte, which the 24bpp bitmap and the byte swap below rely on.
            RAWLib.libraw_set_bright(Raw, 1);
            RAWLib.libraw_set_demosaic(Raw, RAWLib.LibRaw_interpolation_quality.VNG);
            RAWLib.libraw_set_fbdd_noiserd(Raw, RAWLib.LibRaw_FBDD_noise_reduction.FULL_FBDD);
            RAWLib.libraw_set_gamma(Raw, 0, 1);
            RAWLib.libraw_set_highlight(Raw, RAWLib.LibRaw_highlight_mode.CLIP);
            RAWLib.libraw_set_no_auto_bright(Raw, 0);
            RAWLib.libraw_set_output_bps(Raw, RAWLib.LibRaw_output_bps.BPS8);
            RAWLib.libraw_set_output_color(Raw, RAWLib.LibRaw_output_color.RAW);
            RAWLib.libraw_set_output_tif(Raw, RAWLib.LibRaw_output_formats.TIFF);
            RAWLib.libraw_set_user_mul(Raw, 0, 1.5f);
            // LibRaw calls this handler as processing advances, and returning 0 lets it continue;
            // text is printed only on the first iteration of each stage.
            RAWLib.libraw_set_progress_handler(Raw, (topdata, state, iter, expected) =>
            {
                if (iter == 0)
                    Console.WriteLine("RAW file is %s (estimating %d bytes)",
                            Marshal.PtrToStringAnsi(RAWLib.libraw_strprogress(state)), expected);
                return 0;
            }, IntPtr.Zero);

            rt = RAWLib.libraw_open_file(Raw, args[0]);
            if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS)
            {
                Console.WriteLine("Can't open RAW file: " + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
                RAWLib.libraw_close(Raw);
                return;
            }

            // Dimensions are already available after open, before unpack.
            Console.WriteLine("Raw_width: " + RAWLib.libraw_get_raw_width(Raw));
            Console.WriteLine("Raw_height: " + RAWLib.libraw_get_raw_height(Raw));
            Console.WriteLine("Img_width: " + RAWLib.libraw_get_iwidth(Raw));
            Console.WriteLine("Img_height: " + RAWLib.libraw_get_iheight(Raw));

            // The decoder info struct is filled in unmanaged memory, copied into a managed value
            // and freed at once, so dInfo stays valid after FreeHGlobal.
            DecoderInfo = Marshal.AllocHGlobal(Marshal.SizeOf<RAWLib.libraw_decoder_info_t>());
            rt = RAWLib.libraw_get_decoder_info(Raw, DecoderInfo);
            dInfo = Marshal.PtrToStructure<RAWLib.libraw_decoder_info_t>(DecoderInfo);
            Console.WriteLine("DecoderName: " + dInfo.decoder_name);
            Console.WriteLine("decoder_flags: " + dInfo.decoder_flags);
            Marshal.FreeHGlobal(DecoderInfo);

            Console.WriteLine("Decoder_N: " + 10);

            // iparams, imgother and lensinfo point into the handle's data, and PtrToStructure
            // takes managed snapshots of them.
            IParam = Marshal.PtrToStructure<RAWLib.libraw_iparams_t>(RAWLib.libraw_get_iparams(Raw));
            Console.WriteLine("guard: " + IParam.guard);
            Console.WriteLine("make: " + IParam.make);
            Console.WriteLine("model: " + IParam.model);
            Console.WriteLine("software: " + IParam.software);
            Console.WriteLine("normalized_make: " + IParam.normalized_make);
            Console.WriteLine("normalized_model: " + IParam.normalized_model);
            Console.WriteLine("maker_index: " + IParam.maker_index);
            Console.WriteLine("raw_count: " + IParam.raw_count);
            Console.WriteLine("dng_version: " + IParam.dng_version);
            Console.WriteLine("is_foveon: " + IParam.is_foveon);
            Console.WriteLine("colors: " + IParam.colors);
            Console.WriteLine("filters: " + IParam.filters);
            Console.WriteLine("cdesc: " + IParam.cdesc);
            Console.WriteLine("xmplen: " + IParam.xmplen);
            Console.WriteLine("==============================");

            ImgOthr = Marshal.PtrToStructure<RAWLib.libraw_imgother_t>(RAWLib.libraw_get_imgother(Raw));
            Console.WriteLine("Raw_iso_speed: " + ImgOthr.iso_speed);
            Console.WriteLine("Raw_shutter: " + ImgOthr.shutter);
            Console.WriteLine("Raw_aperture: " + ImgOthr.aperture);
            Console.WriteLine("Raw_focal_len: " + ImgOthr.focal_len);

            // The timestamp counts seconds from the Unix epoch; this DateTime has Unspecified
            // kind, which ToLocalTime treats as UTC.
            System.DateTime dt = new System.DateTime(1970, 1, 1);
            dt = dt.AddSeconds(ImgOthr.timestamp);
            var dtTime = dt.ToLocalTime();
            Console.WriteLine("timestamp:" + dtTime.ToString(@"G"));
            Console.WriteLine("shot_order:" + ImgOthr.shot_order);
            Console.WriteLine("desc:" + ImgOthr.desc);
            Console.WriteLine("artist:" + ImgOthr.artist);
            Console.WriteLine("analogbalance:" + ImgOthr.analogbalance[0]);
            Console.WriteLine("==============================");

            LensInfo = Marshal.PtrToStructure<RAWLib.libraw_lensinfo_t>(RAWLib.libraw_get_lensinfo(Raw));
            Console.WriteLine("MinFocal: " + LensInfo.MinFocal);
            Console.WriteLine("MaxFocal: " + LensInfo.MaxFocal);
            Console.WriteLine("MaxAp4MinFocal: " + LensInfo.MaxAp4MinFocal);
            Console.WriteLine("MaxAp4MaxFocal: " + LensInfo.MaxAp4MaxFocal);
            Console.WriteLine("EXIF_MaxAp: " + LensInfo.EXIF_MaxAp);
            Console.WriteLine("LensMake: " + LensInfo.LensMake);
            Console.WriteLine("Lens: " + LensInfo.Lens);
            Console.WriteLine("LensSerial: " + LensInfo.LensSerial);
            Console.WriteLine("InternalLensSerial: " + LensInfo.InternalLensSerial);
            Console.WriteLine("FocalLengthIn35mmFormat: " + LensInfo.FocalLengthIn35mmFormat);
            Console.WriteLine("makernotes.Lens: " + LensInfo.makernotes.Lens);

            rt = RAWLib.libraw_unpack(Raw);
            if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS)
            {
                Console.WriteLine("Can't unpack RAW file: " + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
                RAWLib.libraw_close(Raw);
                return;
            }

            rt = RAWLib.libraw_dcraw_process(Raw);
            if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS)
            {
                Console.WriteLine("Can't process RAW file: " + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
                RAWLib.libraw_close(Raw);
                return;
            }

            int ErrC = 0;
            Img = RAWLib.libraw_dcraw_make_mem_image(Raw, ref ErrC);
            if (ErrC != 0)
            {
                Console.WriteLine("Can't dcraw_make_mem_image RAW file: " + Marshal.PtrToStringAnsi(RAWLib.strerror(ErrC)));
                RAWLib.libraw_close(Raw);
                return;
            }

            RAWLib.libraw_processed_image_t processed = Marshal.PtrToStructure<RAWLib.libraw_processed_image_t>(Img);
            Console.WriteLine("{type: " + processed.type);
            Console.WriteLine("height: " + processed.height);
            Console.WriteLine("width: " + processed.width);
            Console.WriteLine("colors: " + processed.colors);
            Console.WriteLine("bits: " + processed.bits);
            Console.WriteLine("datas: " + processed.data_size);
            // cnt2 is the size computed from the dimensions, printed next to data_size for
            // comparison.
            var cnt2 = processed.height * processed.width * processed.colors * (processed.bits / 8);
            Console.WriteLine("data: " + cnt2);
            Array.Resize(ref processed.data, (int)processed.data_size);

            {
                IntPtr dataPointer = Img;
                IntPtr dp = Marshal.OffsetOf(typeof(RAWLib.libraw_processed_image_t), nameof(RAWLib.libraw_processed_image_t.data));
                Marshal.Copy(dataPointer + dp.ToInt32(), processed.data, 0, (int)processed.data_size);
            }

            int strd = processed.width * processed.colors * (processed.bits / 8);
            var dst = new byte[strd];
            // Format24bppRgb rows are padded to a multiple of 4 bytes. With 3 bytes per pixel the
            // gap is width % 4, so width 4001 gives 12003 bytes plus 1 byte of padding for 12004.
            var srcs = new byte[processed.width % 4];
            var bitmap_data = new List<byte>();
            for (int row = 0; row < processed.height; row++)
            {
                System.Buffer.BlockCopy(processed.data, strd * row, dst, 0, strd);
                // Bytes 0 and 2 of each triple are swapped because GDI+ 24bpp pixels are stored
                // blue, green, red while LibRaw emits red, green, blue.
                for (int px = 0; px + 2 < strd; px += 3)
                {
                    byte t = dst[px];
                    dst[px] = dst[px + 2];
                    dst[px + 2] = t;
                }

                bitmap_data.AddRange(dst);
                bitmap_data.AddRange(srcs);
            }

            // The native image can be freed here because its bytes already live in processed.data.
            RAWLib.libraw_dcraw_clear_mem(Img);

            // Output names are built by replacing the extension text of the input path.
            string fname = args[0].Replace(Path.GetExtension(args[0]), ".jpeg");
            var image1 = new Bitmap((int)processed.width, (int)processed.height, PixelFormat.Format24bppRgb);
            var data2 = image1.LockBits(new Rectangle(0, 0, image1.Width, image1.Height), ImageLockMode.ReadWrite, image1.PixelFormat);
            // The copy is capped at the smaller of the gathered bytes and the bitmap buffer
            // (|stride| × height), so neither side is overrun.
            Marshal.Copy(bitmap_data.ToArray(), 0, data2.Scan0, Math.Min(bitmap_data.Count, Math.Abs(data2.Stride) * data2.Height));
            image1.UnlockBits(data2);

            Console.WriteLine("writing thumb to: " + fname);
            image1.Save(fname, System.Drawing.Imaging.ImageFormat.Jpeg);

            string tiffName = args[0].Replace(Path.GetExtension(args[0]), ".tiff");
            Console.WriteLine("writing tiff to: " + tiffName);
            // The TIFF writer works from the processed image still held by the handle, so it has
            // to run before libraw_close.
            rt = RAWLib.libraw_dcraw_ppm_tiff_writer(Raw, tiffName);
            if (rt != RAWLib.LibRaw_errors.LIBRAW_SUCCESS)
            {
                Console.WriteLine("Can't write TIFF file: " + Marshal.PtrToStringAnsi(RAWLib.libraw_strerror(rt)));
            }

            RAWLib.libraw_close(Raw);
            Console.ReadKey();
        }
    }
}
