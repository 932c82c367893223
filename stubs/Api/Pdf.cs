// Stand-in for the GALNONIX API back end (not available here), written for this project:
// the small one-page PDFs it serves (an EOB, ...), written from the request's data.
using System.Text;

namespace StubApi;

public static class Pdf
{
    /// <summary>A one-page PDF (Letter, Helvetica): the title, then a line of text for each line.</summary>
    public static byte[] Document(string title, IEnumerable<string> lines)
    {
        var text = new StringBuilder($"BT /F1 16 Tf 72 720 Td ({Escape(title)}) Tj /F1 11 Tf 0 -28 Td");
        foreach (string line in lines) text.Append($" ({Escape(line)}) Tj 0 -16 Td");
        text.Append(" ET");
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        ];
        // one byte a character (Latin-1), so the lengths are the byte offsets the cross-reference table needs
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (int offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    static string Escape(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
