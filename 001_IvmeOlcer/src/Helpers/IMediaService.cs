/*
 * ResizeImage takes raw image bytes or a file path, plus target width and height, and returns
 * bytes.
 */
namespace IvmeOlcer.Helpers
{
    public interface IMediaService
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
        byte[] ResizeImage(string imagePath, float width, float height);
    }
}
