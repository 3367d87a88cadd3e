namespace aldenor.DGM.PdfReport
{
}
