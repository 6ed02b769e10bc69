/*
 * Holds one shared video's ID, uploader, title and thumbnail link along with the loaded thumbnail
 * texture.
 */
using UnityEngine;


public class EveryplayVideoLink
{
    public int id;
    public int userId;
    public string userName;
    public string title;
    public string thumbnailLink;
    public Texture2D thumbnail;

    public EveryplayVideoLink()
    {
    }
}
