/*
 * Turns a watermark job and an input PDF into a pipeline request and runs it through
 * PdfWatermarkPipeline, returning the output path. FileConversion checks its arguments, and
 * BuildRequest works out absolute paths and a bounded DPI. FileConversionAsync then runs the
 * pipeline on a pool thread behind a static semaphore that lets one conversion run at a time, so
 * concurrent callers wait their turn. Queue, start, finish and failure timings go to Debugger.Log,
 * which only reaches an attached debugger.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using JALTELIO.API.Doc.DocText.PDFWatermark;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace JALTELIO.API.Doc.DocText
{
    public class WatermarkExt
    {
        /// <summary>
        /// The field is static, so every WatermarkExt instance shares the single slot. It can use
        /// MaxConcurrentJobs, which is declared below it, because consts are compile-time values.
        /// </summary>
        private static readonly SemaphoreSlim ConversionGate = new SemaphoreSlim(MaxConcurrentJobs, MaxConcurrentJobs);
        private const int MaxConcurrentJobs = 1;
        private const int DefaultDpi = 200;
        private const int MinDpi = 72;
        private const int MaxDpi = 1200;

        /// <summary>
        /// Blocks the caller until the conversion ends, then returns the absolute output path or
        /// rethrows the pipeline's exception. It passes CancellationToken.None, so a conversion
        /// started here is never cancelled.
        /// </summary>
        public string FileConversion(string uid, string id, PdfWatermarkJob job, string inputPdfPath)
        {
            if (string.IsNullOrEmpty(uid))
            {
                throw new ArgumentException("UID cannot be null or empty.", "uid");
            }

            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("ID cannot be null or empty.", "id");
            }

            // A path to a file that does not exist is rejected here too, with the same exception
            // type and message as an empty path.
            if (string.IsNullOrEmpty(inputPdfPath) || !File.Exists(inputPdfPath))
            {
                throw new ArgumentException("Input PDF path cannot be null or empty.", "inputPdfPath");
            }

            if (job == null)
            {
                throw new ArgumentException("Watermark job cannot be null.", "job");
            }

            return FileConversionAsync(BuildRequest(uid, id, job, inputPdfPath), CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Delegates to PdfWatermarkPipeline.ReadWatermarkMarker without touching the semaphore, so
        /// it does not wait behind a running conversion.
        /// </summary>
        public static PdfWatermarkMarker ReadWatermarkMarker(string pdfPath)
        {
            return PdfWatermarkPipeline.ReadWatermarkMarker(pdfPath);
        }

        private static async System.Threading.Tasks.Task<string> FileConversionAsync(
            PdfWatermarkPipelineRequest request,
            CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Started before the wait, so queue_wait_ms includes the time spent blocked behind
            // another conversion.
            var queueWatch = System.Diagnostics.Stopwatch.StartNew();
            System.Diagnostics.Debugger.Log(0, null, string.Format(
                "Watermark!FileConversion queued id={0}, input={1}, dpi={2}",
                request.PdfId,
                request.InputPdfPath,
                request.Dpi));
            // Taken outside the try so that the finally only releases a slot this call actually
            // acquired. A cancelled wait throws without logging and without releasing.
            await ConversionGate.WaitAsync(cancellationToken).ConfigureAwait(false);
            var executeWatch = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                System.Diagnostics.Debugger.Log(0, null, string.Format(
                    "Watermark!FileConversion started id={0}, queue_wait_ms={1}",
                    request.PdfId,
                    queueWatch.ElapsedMilliseconds));
                // The pipeline runs synchronously, so it is moved onto a pool thread. The token
                // given to Task.Run also cancels the task if it has not started yet.
                return await System.Threading.Tasks.Task.Run(delegate
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var pipeline = new PdfWatermarkPipeline();
                    pipeline.Execute(request, cancellationToken);
                    System.Diagnostics.Debugger.Log(0, null, string.Format(
                        "Watermark!FileConversion finished id={0}, elapsed_ms={1}",
                        request.PdfId,
                        executeWatch.ElapsedMilliseconds));
                    return request.OutputPdfPath;
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the original exception is rethrown
                // unchanged so callers see the real error.
                System.Diagnostics.Debugger.Log(0, null, string.Format(
                    "Watermark!FileConversion failed id={0}, elapsed_ms={1}, error={2}",
                    request.PdfId,
                    executeWatch.ElapsedMilliseconds,
                    ex.Message));
                throw;
            }
            finally
            {
                ConversionGate.Release();
            }
        }

        private static PdfWatermarkPipelineRequest BuildRequest(string uid, string id, PdfWatermarkJob job, string inputPdfPath)
        {
            var outputPdfPath = BuildOutputPath(inputPdfPath);
            var requestedDpi = job.Dpi;
            // Example: a Dpi of 0 or -5 becomes 200, 50 becomes 72, 2400 becomes 1200, and 300
            // stays 300. The received and effective values are logged side by side.
            var effectiveDpi = Clamp(NormalizeDpi(requestedDpi), MinDpi, MaxDpi);
            System.Diagnostics.Debugger.Log(0, null, string.Format(
                "Watermark!FileConversion dpi received={0}, effective={1}",
                requestedDpi,
                effectiveDpi));
            // Both paths are resolved against the current working directory at this point, so a
            // bare file name from BuildOutputPath becomes absolute here.
            return new PdfWatermarkPipelineRequest
            {
                InputPdfPath = Path.GetFullPath(inputPdfPath),
                OutputPdfPath = Path.GetFullPath(outputPdfPath),
                Dpi = effectiveDpi,
                Uid = uid,
                PdfId = id,
                Job = job
            };
        }

        private static int NormalizeDpi(int dpi)
        {
            if (dpi <= 0)
            {
                return DefaultDpi;
            }

            return dpi;
        }

        private static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        /// <summary>
        /// Example: C:\docs\report.pdf gives C:\docs\report_watermarked.pdf. If that file already
        /// exists, a local-time stamp in yyyyMMddHHmmss form is inserted before the extension.
        /// </summary>
        private static string BuildOutputPath(string inputPath)
        {
            var directory = Path.GetDirectoryName(inputPath);
            var name = Path.GetFileNameWithoutExtension(inputPath);
            var extension = Path.GetExtension(inputPath);
            // A null directory, as for a root path, is treated as empty, which leaves the
            // candidate as a bare file name.
            var candidate = Path.Combine(directory ?? string.Empty, name + "_watermarked" + extension);
            if (!File.Exists(candidate))
            {
                return candidate;
            }

            var timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            return Path.Combine(directory ?? string.Empty, name + "_watermarked_" + timestamp + extension);
        }
    }
}
