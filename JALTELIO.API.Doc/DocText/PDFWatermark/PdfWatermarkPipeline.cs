/*
 * Watermarks a PDF by rendering each page to a PNG, painting the watermark text onto that image,
 * and building a new PDF from the painted images. After the build, uid, id and time are stamped
 * into the output's custom properties. Execute first checks and clamps the request, then collects
 * per-page size estimates and refuses oversized jobs before any page is rendered. If anything
 * fails, the partial output is deleted, and the temporary images and the per-run folder are
 * removed in every case. ReadWatermarkMarker reads the stamped properties back from any PDF.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DevExpress.Pdf;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace JALTELIO.API.Doc.DocText.PDFWatermark
{
	public sealed class PdfWatermarkPipeline
	{
		/// <summary>
		/// WriteWatermarkMarker writes these keys and ReadWatermarkMarker reads them, so renaming
		/// one stops earlier outputs from being recognised as marked.
		/// </summary>
		private const string WatermarkUidKey = "nsec_watermark_uid";
		private const string WatermarkTimeKey = "nsec_watermark_time";
		private const string WatermarkIdKey = "nsec_watermark_id";
		private const int MaxPageCount = 500;
		private const int MaxPageLargestEdgeLength = 12000;
		/// <summary>
		/// Caps the summed pixel estimate across all pages: 100 pages at 8,000,000 each total
		/// exactly 800,000,000 and still pass, because only a greater total fails.
		/// </summary>
		private const long MaxTotalEstimatedPixels = 800000000L;
		/// <summary>
		/// These helpers are created once per pipeline and reused by every Execute call on the same
		/// instance.
		/// </summary>
		private readonly PdfPageRasterizer _rasterizer = new PdfPageRasterizer();
		private readonly ImageWatermarkPainter _painter = new ImageWatermarkPainter();
		private readonly PdfImageAssembler _assembler = new PdfImageAssembler();

		/// <summary>
		/// These figures are kept only so they can be logged when the pipeline starts.
		/// </summary>
		private sealed class PdfWatermarkBudget
		{
			public int PageCount { get; set; }

			public int MaxLargestEdgeLength { get; set; }

			public long TotalEstimatedPixels { get; set; }
		}

		public void Execute(PdfWatermarkPipelineRequest request)
		{
			Execute(request, CancellationToken.None);
		}

		public void Execute(PdfWatermarkPipelineRequest request, CancellationToken cancellationToken)
		{
			// Besides throwing on bad input, this clamps request.Dpi in place, so every later use
			// of Dpi lies within 72..1200 and the caller's request also holds the changed value.
			ValidateRequest(request);
			cancellationToken.ThrowIfCancellationRequested();
			// The uid is resolved before the temp folder is created, so a missing uid fails
			// without leaving anything on disk.
			string markerUid = ResolveMarkerUid(request);
			string watermarkTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			Stopwatch stopwatch = Stopwatch.StartNew();
			// The folder is created before the try, so if its creation fails, the finally block
			// has no output or images to clean up.
			string tempDirectory = CreateTempDirectory(request);
			// The finally block deletes the output file unless assembly and marker writing have
			// both finished.
			bool success = false;
			IReadOnlyList<PageRenderArtifact> artifacts = null;
			try
			{
				using (PdfDocumentProcessor source = new PdfDocumentProcessor())
				{
					source.LoadDocument(request.InputPdfPath);
					// The artifacts carry only page sizes and estimates at this point; pixels are
					// rendered later, one page at a time.
					artifacts = _rasterizer.CreateArtifacts(source, request.Dpi);
					// Throws before any image is rendered when a limit is exceeded.
					PdfWatermarkBudget resourceBudget = ValidateResourceBudget(artifacts, request.Dpi);
					LogWatermark(string.Format("Watermark!Pipeline start id={0}, dpi={1}, pages={2}, max_edge={3}, estimated_pixels={4}", request.PdfId, request.Dpi, resourceBudget.PageCount, resourceBudget.MaxLargestEdgeLength, resourceBudget.TotalEstimatedPixels));
					cancellationToken.ThrowIfCancellationRequested();
					// The display lines are built once and shared by every page.
					IReadOnlyList<string> displayLines = request.Job.Text.BuildDisplayLines(request.Job.FontSetting.IsSingleLine());
					foreach (PageRenderArtifact artifact in artifacts)
					{
						cancellationToken.ThrowIfCancellationRequested();
						artifact.RenderedImagePath = BuildPageImagePath(tempDirectory, artifact.PageNumber, "raw");
						artifact.WatermarkedImagePath = BuildPageImagePath(tempDirectory, artifact.PageNumber, "watermarked");
						// Rendering reads from the open source document, which is why the page
						// loop stays inside the using block.
						_rasterizer.RenderPageToImageFile(source, artifact, artifact.RenderedImagePath);
						_painter.ApplyToPage(artifact.RenderedImagePath, artifact.WatermarkedImagePath, request.Job.FontSetting, displayLines, request.Dpi);
						// The raw image is deleted once its painted copy exists, and the path is
						// then nulled so CleanupArtifacts skips it. Disk use therefore stays near
						// one raw image plus the watermarked images made so far.
						TryDeleteFile(artifact.RenderedImagePath);
						artifact.RenderedImagePath = null;
					}
				}
				// The source is closed here; from this point the assembler works only from the
				// watermarked image files.
				cancellationToken.ThrowIfCancellationRequested();
				_assembler.Assemble(artifacts, request.OutputPdfPath);
				// Marking reloads and resaves the finished output, so a failure at this step still
				// counts as a failure and the output is deleted.
				WriteWatermarkMarker(request.OutputPdfPath, markerUid, request.PdfId, watermarkTime);
				success = true;
				LogWatermark(string.Format("Watermark!Pipeline completed id={0}, elapsed_ms={1}", request.PdfId, stopwatch.ElapsedMilliseconds));
			}
			catch (Exception ex)
			{
				LogWatermark(string.Format("Watermark!Pipeline failed id={0}, elapsed_ms={1}, error={2}", request.PdfId, stopwatch.ElapsedMilliseconds, ex.Message));
				throw;
			}
			finally
			{
				if (!success)
				{
					TryDeleteFile(request.OutputPdfPath);
				}
				// This also runs on success, because the watermarked images are needed only until
				// Assemble returns.
				CleanupArtifacts(artifacts);
				TryDeleteDirectory(tempDirectory);
			}
		}

		/// <summary>
		/// Checks that the file exists and has a .pdf extension, then returns Exists false with
		/// null fields when the document or its custom properties are unavailable.
		/// </summary>
		public static PdfWatermarkMarker ReadWatermarkMarker(string pdfPath)
		{
			ValidatePdfPath(pdfPath);
			PdfWatermarkMarker pdfWatermarkMarker = new PdfWatermarkMarker
			{
				Exists = false,
				Uid = null,
				Time = null
			};
			using (PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor())
			{
				pdfDocumentProcessor.LoadDocument(pdfPath);
				if (pdfDocumentProcessor.Document == null || pdfDocumentProcessor.Document.CustomProperties == null)
				{
					return pdfWatermarkMarker;
				}
				string uidValue;
				string idValue;
				string timeValue;
				bool hasUid = pdfDocumentProcessor.Document.CustomProperties.TryGetValue(WatermarkUidKey, out uidValue);
				bool hasTime = pdfDocumentProcessor.Document.CustomProperties.TryGetValue(WatermarkTimeKey, out timeValue);
				bool hasId = pdfDocumentProcessor.Document.CustomProperties.TryGetValue(WatermarkIdKey, out idValue);
				// A document that carries only the id key still reports Exists as false.
				pdfWatermarkMarker.Exists = (hasUid || hasTime);
				pdfWatermarkMarker.Uid = (hasUid ? uidValue : null);
				pdfWatermarkMarker.Time = (hasTime ? timeValue : null);
				pdfWatermarkMarker.Id = (hasId ? idValue : null);
				return pdfWatermarkMarker;
			}
		}

		/// <summary>
		/// Nulls are stored as empty strings, so all three keys are always written together.
		/// </summary>
		private static void WriteWatermarkMarker(string pdfPath, string uid, string id, string time)
		{
			using (PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor())
			{
				// Loaded from a copy in memory, so no handle on the file stops the save over it.
				pdfDocumentProcessor.LoadDocument(new MemoryStream(File.ReadAllBytes(pdfPath)));
				if (pdfDocumentProcessor.Document == null || pdfDocumentProcessor.Document.CustomProperties == null)
				{
					throw new InvalidOperationException("Unable to access PDF custom properties.");
				}
				pdfDocumentProcessor.Document.CustomProperties[WatermarkUidKey] = (uid ?? string.Empty);
				pdfDocumentProcessor.Document.CustomProperties[WatermarkTimeKey] = (time ?? string.Empty);
				pdfDocumentProcessor.Document.CustomProperties[WatermarkIdKey] = (id ?? string.Empty);
				pdfDocumentProcessor.SaveDocument(pdfPath);
			}
		}

		/// <summary>
		/// The request's own Uid takes precedence over the job text's Uid, and either one is
		/// trimmed: "  ab " becomes "ab".
		/// </summary>
		private static string ResolveMarkerUid(PdfWatermarkPipelineRequest request)
		{
			if (!string.IsNullOrWhiteSpace(request.Uid))
			{
				return request.Uid.Trim();
			}
			if (request.Job != null && request.Job.Text != null && !string.IsNullOrWhiteSpace(request.Job.Text.Uid))
			{
				return request.Job.Text.Uid.Trim();
			}
			throw new ArgumentException("Uid is required.");
		}

		private static void ValidateRequest(PdfWatermarkPipelineRequest request)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			if (string.IsNullOrWhiteSpace(request.InputPdfPath))
			{
				throw new ArgumentException("Input PDF path is required.");
			}
			if (string.IsNullOrWhiteSpace(request.OutputPdfPath))
			{
				throw new ArgumentException("Output PDF path is required.");
			}
			// For example, 50 becomes 72 and 2400 becomes 1200.
			request.Dpi = Clamp(request.Dpi, 72, 1200);
		}

		/// <summary>
		/// Null artifacts are skipped in the sums but still count toward the page total.
		/// </summary>
		private static PdfWatermarkBudget ValidateResourceBudget(IReadOnlyList<PageRenderArtifact> artifacts, int dpi)
		{
			if (artifacts == null || artifacts.Count == 0)
			{
				throw new InvalidOperationException("No PDF pages were found.");
			}
			long totalEstimatedPixels = 0L;
			int maxLargestEdgeLength = 0;
			foreach (PageRenderArtifact artifact in artifacts)
			{
				if (artifact != null)
				{
					totalEstimatedPixels += artifact.EstimatedPixels;
					maxLargestEdgeLength = Math.Max(maxLargestEdgeLength, artifact.LargestEdgeLength);
				}
			}
			// Breaching any single limit fails the whole job, and the message lists each actual
			// value against its limit.
			if (artifacts.Count > MaxPageCount || maxLargestEdgeLength > MaxPageLargestEdgeLength || totalEstimatedPixels > MaxTotalEstimatedPixels)
			{
				throw new InvalidOperationException(string.Format("PDF watermark resource budget exceeded: dpi={0}, pages={1}/{2}, max_edge={3}/{4}, estimated_pixels={5}/{6}.", dpi, artifacts.Count, MaxPageCount, maxLargestEdgeLength, MaxPageLargestEdgeLength, totalEstimatedPixels, MaxTotalEstimatedPixels));
			}
			return new PdfWatermarkBudget
			{
				PageCount = artifacts.Count,
				MaxLargestEdgeLength = maxLargestEdgeLength,
				TotalEstimatedPixels = totalEstimatedPixels
			};
		}

		private static void ValidatePdfPath(string pdfPath)
		{
			if (string.IsNullOrWhiteSpace(pdfPath) || !File.Exists(pdfPath))
			{
				throw new FileNotFoundException("PDF file not found.", pdfPath);
			}
			if (!string.Equals(Path.GetExtension(pdfPath), ".pdf", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("pdfPath must be a .pdf file.", "pdfPath");
			}
		}

		private static int Clamp(int value, int min, int max)
		{
			return Math.Min(max, Math.Max(min, value));
		}

		/// <summary>
		/// Each run gets its own folder named from the sanitised PdfId plus a fresh 32-hex-digit
		/// GUID, so concurrent runs on the same id don't collide. The shared parent folder is left
		/// in place.
		/// </summary>
		private static string CreateTempDirectory(PdfWatermarkPipelineRequest request)
		{
			string path = Path.Combine(Path.GetTempPath(), "nsec_pdf_watermark");
			Directory.CreateDirectory(path);
			string pdfIdSegment = SanitizePathSegment(request.PdfId);
			string tempDirectory = Path.Combine(path, pdfIdSegment + "_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(tempDirectory);
			return tempDirectory;
		}

		private static string BuildPageImagePath(string directory, int pageNumber, string kind)
		{
			// The page number is zero-padded to six digits: page 7 of kind "raw" gives
			// "000007_raw.png", so names sort in page order.
			return Path.Combine(directory, string.Format("{0:D6}_{1}.png", pageNumber, kind));
		}

		/// <summary>
		/// Trims the value and replaces each invalid file-name character with '_', so "a/b" becomes
		/// "a_b"; blank input gives "unknown".
		/// </summary>
		private static string SanitizePathSegment(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return "unknown";
			}
			char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
			char[] characters = value.Trim().ToCharArray();
			for (int i = 0; i < characters.Length; i++)
			{
				if (Array.IndexOf(invalidFileNameChars, characters[i]) >= 0)
				{
					characters[i] = '_';
				}
			}
			return new string(characters);
		}

		private static void CleanupArtifacts(IReadOnlyList<PageRenderArtifact> artifacts)
		{
			if (artifacts == null)
			{
				return;
			}
			foreach (PageRenderArtifact artifact in artifacts)
			{
				if (artifact != null)
				{
					TryDeleteFile(artifact.RenderedImagePath);
					TryDeleteFile(artifact.WatermarkedImagePath);
					artifact.RenderedImagePath = null;
					artifact.WatermarkedImagePath = null;
				}
			}
		}

		/// <summary>
		/// Failures are logged, never thrown, so cleanup inside the finally block cannot hide the
		/// original exception.
		/// </summary>
		private static void TryDeleteFile(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
			{
				return;
			}
			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
			catch (Exception ex)
			{
				LogWatermark("Watermark!Cleanup delete file failed: " + ex.Message);
			}
		}

		/// <summary>
		/// The recursive delete removes anything still left in the run folder, including files the
		/// artifact cleanup missed.
		/// </summary>
		private static void TryDeleteDirectory(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
			{
				return;
			}
			try
			{
				if (Directory.Exists(path))
				{
					Directory.Delete(path, recursive: true);
				}
			}
			catch (Exception ex)
			{
				LogWatermark("Watermark!Cleanup delete directory failed: " + ex.Message);
			}
		}

		private static void LogWatermark(string message)
		{
			// The message goes to an attached debugger's output, with level 0 and no category.
			Debugger.Log(0, null, message);
		}
	}
}
