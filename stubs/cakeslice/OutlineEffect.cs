// Renderer stand-in for cakeslice's OutlineEffect: it draws nothing and keeps the camera's list of outlined renderers.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public readonly List<Renderer> outlined = new List<Renderer>();

        public void AddOutline(Component outline)
        {
            Renderer renderer = outline.GetComponent<Renderer>();
            if (!outlined.Contains(renderer)) outlined.Add(renderer);
        }

        public void RemoveOutline(Component outline) => outlined.Remove(outline.GetComponent<Renderer>());
    }
}
