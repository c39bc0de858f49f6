// Replacement of App42's cloud storage client (ShepHertz App42 PaaS SDK). StorageService keeps the
// JSON documents in a local file named by the setting TEENPATTI_APP42 (default App42Storage.json in
// the current directory): { "<db>": { "<collection>": [ {document}, ... ] } }. Each request holds the
// file open exclusively (retrying while another process holds it) from reading it to writing it back
// after a change, so game clients on one machine share it as they would share the cloud.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public class App42Exception : Exception
    {
        public App42Exception(string message) : base(message) { }
    }

    /// <summary>No document matched the request.</summary>
    public class App42NotFoundException : App42Exception
    {
        public App42NotFoundException(string message) : base(message) { }
    }

    public static class App42API
    {
        static string apiKey;

        public static void Initialize(string apiKey, string secretKey)
        {
            App42API.apiKey = apiKey;
        }

        public static StorageService BuildStorageService()
        {
            if (apiKey == null) throw new App42Exception("App42API.Initialize was not called");
            return new StorageService(Environment.GetEnvironmentVariable("TEENPATTI_APP42") ?? "App42Storage.json");
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    public enum Operator { EQUALS, INLIST }

    public class Query
    {
        internal string key;
        internal JToken value;
        internal Operator op;

        internal bool Matches(JToken doc)
        {
            IEnumerable<JToken> wanted = op == Operator.INLIST ? value.Children() : new[] { value };
            return wanted.Any(v => JToken.DeepEquals(doc[key], v));
        }
    }

    public static class QueryBuilder
    {
        /// <summary>EQUALS: the key holds value; INLIST: the key holds one of value's items.</summary>
        public static Query Build(string key, object value, Operator op)
        {
            return new Query { key = key, value = JToken.FromObject(value), op = op };
        }
    }

    /// <summary>A request's answer: the documents it found, inserted or updated.</summary>
    public class Storage
    {
        internal readonly List<JSONDocument> docs = new List<JSONDocument>();

        public IList<JSONDocument> GetJsonDocList() { return docs; }

        public class JSONDocument
        {
            internal string json;

            public string GetJsonDoc() { return json; }
        }
    }

    public class StorageService
    {
        readonly string path;

        internal StorageService(string path)
        {
            this.path = path;
        }

        public Storage InsertJSONDocument(string dbName, string collectionName, string json)
        {
            return Request(dbName, collectionName, true, docs => { JObject doc = JObject.Parse(json); docs.Add(doc); return new[] { doc }; });
        }

        public Storage FindDocumentsByQuery(string dbName, string collectionName, Query query)
        {
            return Request(dbName, collectionName, false, docs => docs.Where(query.Matches).ToList());
        }

        /// <summary>Replaces every document whose key holds value with newJsonDoc.</summary>
        public Storage UpdateDocumentByKeyValue(string dbName, string collectionName, string key, object value, string newJsonDoc)
        {
            Query query = QueryBuilder.Build(key, value, Operator.EQUALS);
            return Request(dbName, collectionName, true, docs =>
            {
                List<JToken> updated = new List<JToken>();
                for (int i = 0; i < docs.Count; i++)
                {
                    if (!query.Matches(docs[i])) continue;
                    docs[i] = JObject.Parse(newJsonDoc);
                    updated.Add(docs[i]);
                }
                return updated;
            });
        }

        /// <summary>One request on the file; no document in the answer is App42NotFoundException, any other failure App42Exception.</summary>
        Storage Request(string dbName, string collectionName, bool change, Func<JArray, IEnumerable<JToken>> work)
        {
            Storage answer = new Storage();
            try
            {
                using (FileStream file = Open())
                {
                    string text = new StreamReader(file, Encoding.UTF8).ReadToEnd();
                    JObject root = text.Trim().Length == 0 ? new JObject() : JObject.Parse(text);
                    JObject db = (JObject)(root[dbName] ?? (root[dbName] = new JObject()));
                    JArray docs = (JArray)(db[collectionName] ?? (db[collectionName] = new JArray()));
                    foreach (JToken doc in work(docs))
                        answer.docs.Add(new Storage.JSONDocument { json = doc.ToString(Newtonsoft.Json.Formatting.None) });
                    if (change && answer.docs.Count > 0)
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(root.ToString());
                        file.SetLength(0);
                        file.Position = 0;
                        file.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e) when (!(e is App42Exception))
            {
                throw new App42Exception("Storage " + path + ": " + e.Message);
            }
            if (answer.docs.Count == 0) throw new App42NotFoundException("No document found in " + dbName + "/" + collectionName);
            return answer;
        }

        /// <summary>Opens the file for this process alone, waiting up to 5 s while another holds it.</summary>
        FileStream Open()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(25);
                }
            }
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class User { }
}
