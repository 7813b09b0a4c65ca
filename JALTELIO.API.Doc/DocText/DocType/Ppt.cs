using System;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;

namespace JALTELIO.API.Doc.DocText.DocType
{
    internal class Ppt
    {
        /// <summary>
        ///     convert presentation to text: each slide in slide order, a paragraph a line
        /// </summary>
        /// <param name="file">file abs path</param>
        /// <returns></returns>
        internal static string Convert(string file)
        {
            var sb = new StringBuilder();
            try
            {
                //load file
                using (PresentationDocument document = PresentationDocument.Open(file, false))
                {
                    PresentationPart presentationPart = document.PresentationPart;
                    foreach (SlideId slideId in presentationPart.Presentation.SlideIdList.Elements<SlideId>())
                    {
                        var slidePart = (SlidePart)presentationPart.GetPartById(slideId.RelationshipId);
                        foreach (var paragraph in slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>())
                        {
                            if (!string.IsNullOrEmpty(paragraph.InnerText))
                            {
                                sb.Append(paragraph.InnerText + Environment.NewLine);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Text read before a failure is returned; a failure with no text rethrows.
                if (sb.Length == 0)
                {
                    throw e;
                }

                //获取到部分数据 直接返回
            }

            return sb.ToString();
        }
    }
}
