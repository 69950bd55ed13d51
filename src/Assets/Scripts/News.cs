using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text.RegularExpressions;

public class News : MonoBehaviour
{
    public string newsURL;
    private XmlDocument news;
    private List<string[]> posts;

    /// <summary>
    /// GetNews must run first because DrawNews reads the posts list it fills. Loading blocks until
    /// the feed is fetched.
    /// </summary>
    private void Awake()
    {
        GetNews();
        DrawNews();
    }

    private void GetNews()
    {
        // Load the XML Document
        news = new XmlDocument();
        // Without a resolver, external DTDs and entities in the feed are not fetched.
        news.XmlResolver = null;
        news.Load(newsURL);

        // Grab the posts
        XmlNodeList postsList = news.GetElementsByTagName("post");
        posts = new List<string[]>();
        // Every post needs date and url attributes and regular-title and regular-body children, or
        // this loop throws.
        for (int i = 0; i < postsList.Count; i++)
        {
            // Each post is formatted in an array, with [0] is the date,
            // [1] is the url, [2] is the title, and [3] is the body

            string[] temp = new string[] { cleanDate(postsList[i].Attributes["date"].InnerText),
                                           postsList[i].Attributes["url"].InnerText,
                                           postsList[i]["regular-title"].InnerText,
                                           cleanBody(postsList[i]["regular-body"].InnerText)};

            posts.Add(temp);
        }
    }

    private void DrawNews()
    {
        // Writes the Loaded News into the Gameobjects

        GameObject post;
        for (int i = 0; i < posts.Count; i++)
        {
            // Post i fills the object named NewsPost(i+1), so the scene needs one such object for
            // each post.
            post = GameObject.Find("NewsPost" + (i + 1));
            NewsPost newsPost = post.GetComponent<NewsPost>();
            newsPost.setDate(posts[i][0]);
            newsPost.setLink(posts[i][1]);
            newsPost.setTitle(posts[i][2]);
            newsPost.setBody(posts[i][3]);
            newsPost.DrawNewsPost();
        }
    }

    /// <summary>
    /// Takes 12 characters from the first space onward. For example, "Www, DD Mmm YYYY ..." gives "
    /// DD Mmm YYYY", which splits into "", DD, Mmm and YYYY and becomes "Mmm DD, YYYY".
    /// </summary>
    public string cleanDate(string date)
    {
        // Simplify the Dates
        int index = date.IndexOf(" ");
        date = date.Substring(index, 12);
        string[] splitDate = date.Split(' ');
        date = splitDate[2] + " " + splitDate[1] + ", " + splitDate[3];
        return date;
    }

    public string cleanBody(string body)
    {
        // Simplify the body of the annoucement

        // Remove all html tags
        body = Regex.Replace(body, @"<.*?>", string.Empty);

        // Trim beginning of white space
        if (body.IndexOf("\n") == 0)
            body = body.Substring(1);

        // Merges paragraphs
        body = body.Replace("\n", " ");
        // Turns the right-single-quote entity into a plain apostrophe.
        body = body.Replace("&#8217;", "'");

        // Shorten the Body Text Based on Character Count
        if (body.Length > 70)
            body = body.Substring(0, 70);

        // Shorten the Body Text to nearest space, adding ellips at the end
        if (body.Length > 0)
        {
            // The text is cut back to its last space even when it is shorter than 70, so the
            // result is at most 73 characters with the "...". For example, "a b c" becomes "a
            // b...".
            int index = body.LastIndexOf(" ");
            if (index < 0)
                index = body.Length;
            body = body.Substring(0, index) + "...";
        }

        // Return the string
        return body;
    }
}
