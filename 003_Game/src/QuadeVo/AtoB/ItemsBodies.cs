/*
 * Name-keyed list of body prefabs. GetBody returns the first entry whose Name matches exactly, or
 * null when none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuadeVo.AtoB
{
    [Serializable]
    public class ItemsBody 
    {
        public string Name;
        public GameObject Body;
    }
    [Serializable]
    public class ItemsBodies
    {
        [SerializeField] List<ItemsBody> Bodies;
        public GameObject GetBody(string name) {
            var body=Bodies.Find(x => x.Name == name);
            if (body == null)
                return null;
            return body.Body;
        }
    }
}
