/*
 * POSTs form fields to a server with BestHTTP and maps the JSON reply with LitJson. A non-generic
 * base handles replies of plain JsonRequestData, and a generic base handles typed replies.
 * DoRequestDatas clears both status flags, lets the subclass add fields in OnDoRequest, and sends.
 * The completion callback stores the raw text, sets requested, parses the JSON and passes the
 * object to OnRequestFinishedData, where the subclasses set parsed only when code is "1001". Each
 * concrete class's static DoRequestDatas then blocks in WaitForRequestFinished and returns the
 * request only if both flags are set, otherwise null.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

using LitJson;
using BestHTTP;

using ElraNix.DataNotConfuser;

/// <summary>
/// 用于Post访问服务器的类
/// </summary>

public abstract class JsonRequest
{
    /// <summary>
    /// 返回的json临时数据
    /// </summary>
    public string resultData;
    
    /// <summary>
    /// 已经转化好的对象
    /// </summary>
    public JsonRequestData data;
    
    /// <summary>
    /// 当前状态:是否已经向服务器发送了访问请求
    /// </summary>
    public bool requested = false;

    /// <summary>
    /// 当前状态:  返回的内容是否已经解析完毕
    /// </summary>
    public bool parsed = false;

    /// <summary>
    /// Called before Send, so any field added here goes out with the request.
    /// </summary>
    public abstract void OnDoRequest(HTTPRequest request);    //这里更改Data表单的内容
    public abstract void OnRequestFinishedData(JsonRequestData _data);   //这里把数据变成对象
    protected JsonRequest()
    {

    }

    public void WaitForRequestFinished(int timeout = 10000)
    {
        Debuger.Log("开始等待返回数据");
        // Splits the timeout into 30 sleeps: the default 10000 gives 333 ms each, about 9990 ms in
        // total, because integer division drops the remainder.
        int wait = timeout / 30;
        for (int i = 0; i < 30; i++)
        {
            // Sleeps before the first check, so even a request that has already finished waits one
            // slice; this blocks the calling thread.
            Thread.Sleep(wait);
            if (parsed && requested)
            {
                Debuger.Log("等待 结束");
                return;
            }
        }
        Debuger.Log("等待 结束  超时");
    }

    public bool IsSuccessful()
    {
        return requested && parsed;
    }

    public void DoRequestDatas(Uri uri)
    {
        // Both flags are reset so that a reused request object is not reported as successful
        // because of an earlier reply.
        requested = false;
        parsed = false;

        HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, OnRequestFinished);
        OnDoRequest(request);

        request.Send();

    }


    public void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        // A missing response leaves resultData null and requested true but parsed false, so
        // IsSuccessful returns false.
        var data = request.Response != null ? request.Response.DataAsText : null;
        resultData = data;
        requested = true;

        if (data != null)
        {
            try
            {
                // Mapping errors, and exceptions from OnRequestFinishedData such as a reply with
                // no code, are caught and logged here.
                JsonRequestData ret = LitJson.JsonMapper.ToObject<JsonRequestData>(data);
                OnRequestFinishedData(ret);

            }
            catch (Exception ex)
            {
                Debuger.LogError(ex.ToString());
            }
        }
    }
}

/// <summary>
/// Same flow as the non-generic class, but the reply is mapped straight to T, and OnRequestFinished
/// is virtual so subclasses can replace the completion step.
/// </summary>
public abstract class JsonRequest<T> where T : JsonRequestData
{
    /// <summary>
    /// 返回的json临时数据
    /// </summary>
    public string resultData;

    /// <summary>
    /// 已经转化好的对象
    /// </summary>
    public T data;

    /// <summary>
    /// 当前状态:是否已经向服务器发送了访问请求
    /// </summary>
    public bool requested = false;

    /// <summary>
    /// 当前状态:  返回的内容是否已经解析完毕
    /// </summary>
    public bool parsed = false;

    public abstract void OnDoRequest(HTTPRequest request);    //这里更改Data表单的内容
    public abstract void OnRequestFinishedData(T _data);   //这里把数据变成对象
    protected JsonRequest()
    {

    }

    public void WaitForRequestFinished(int timeout = 10000)
    {
        Debuger.Log("开始等待返回数据");
        int wait = timeout / 30;
        for (int i = 0; i < 30; i++)
        {
            Thread.Sleep(wait);
            if (parsed && requested)
            {
                Debuger.Log("等待 结束");
                return;
            }
        }
        Debuger.Log("等待 结束  超时");
    }

    public bool IsSuccessful()
    {
        return requested && parsed;
    }

    public void DoRequestDatas(Uri uri)
    {
        requested = false;
        parsed = false;

        HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, OnRequestFinished);
        OnDoRequest(request);

        request.Send();

    }


    public virtual void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        var data = request.Response != null ? request.Response.DataAsText : null;
        resultData = data;
        requested = true;

        if (data != null)
        {
            try
            {
                T ret = LitJson.JsonMapper.ToObject<T>(data);
                OnRequestFinishedData(ret);

            }
            catch (Exception ex)
            {
                Debuger.LogError(ex.ToString());
            }
        }
    }
}

namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// Envelope shared by every reply; in the handlers below, code decides success, with "1001"
    /// treated as success.
    /// </summary>
    public class JsonRequestData
    {
        public string code;
        public string message;
    }

    /// <summary>
    /// Adds a typed data payload; for example, CategoryJsonRequestData carries a CategoryRoot with
    /// its list.
    /// </summary>
    public class JsonRequestData<T> : JsonRequestData
    {
        public T data;
    }



    public class Vroom_AoeKeyBuyJsonRequest_buy : JsonRequest
    {

        public string user_name;
        public string password;
        public OneKeyOrderData order_data;


        public override void OnDoRequest(HTTPRequest request)
        {
            // Trim throws if user_name or password is null, and that exception leaves
            // DoRequestDatas before Send.
            request.AddField("user_name", user_name.Trim());
            request.AddField("password", password.Trim());
            // The order is serialized to a JSON string and sent as a single form field.
            request.AddField("order_data", JsonMapper.ToJson(order_data));
        }

        public override void OnRequestFinishedData(JsonRequestData _data)
        {

            if (_data == null)
            {
                return;
            }

            if (_data.code.Equals("1001"))
            {
                Debuger.Log("请求成功");

                // Keeps the parsed reply and marks success; any other code leaves parsed false, so
                // the static DoRequestDatas returns null.
                data = _data;
                parsed = true;
                requested = true;
            }
            if (_data.code.Equals("1000"))
            {
            }
        }



        public static Vroom_AoeKeyBuyJsonRequest_buy DoRequestDatas(Uri uri, string user_name, string password, OneKeyOrderData order_data, int timeout = 10000)
        {
            Vroom_AoeKeyBuyJsonRequest_buy request = new Vroom_AoeKeyBuyJsonRequest_buy();
            request.user_name = user_name;
            request.password = password;
            request.order_data = order_data;

            request.DoRequestDatas(uri);

            // Blocks for up to the timeout; the result is non-null only if a "1001" reply arrived
            // and was handled within that time.
            request.WaitForRequestFinished(timeout);

            if (request.IsSuccessful())
            {
                return request;
            }

            return null;
        }

    }

    public class Vroom_AoeKeyBuyJsonRequest_check : JsonRequest
    {

        public string user_id;
        public string token;


        public override void OnDoRequest(HTTPRequest request)
        {
            // Both values are trimmed, and a null token or user_id throws here.
            request.AddField("token", token.Trim());
            request.AddField("user_id", user_id.Trim());
        }

        public override void OnRequestFinishedData(JsonRequestData _data)
        {

            if (_data == null)
            {
                return;
            }

            if (_data.code.Equals("1001"))
            {
                Debuger.Log("请求成功");

                data = _data;
                parsed = true;
                requested = true;
            }
            if (_data.code.Equals("1000"))
            {
            }
        }



        public static Vroom_AoeKeyBuyJsonRequest_check DoRequestDatas(Uri uri, string user_id, string token, int timeout = 10000)
        {
            Vroom_AoeKeyBuyJsonRequest_check request = new Vroom_AoeKeyBuyJsonRequest_check();
            request.user_id = user_id;
            request.token = token;

            request.DoRequestDatas(uri);

            request.WaitForRequestFinished(timeout);

            if (request.IsSuccessful())
            {
                return request;
            }

            return null;
        }

    }

    public class CategoryRoot
    {
        public List<CategoryItem> list = new List<CategoryItem>();
    }

    public class CategoryJsonRequestData : JsonRequestData<CategoryRoot>
    {

    }

    public class Vroom_CategoryJsonRequest : JsonRequest<CategoryJsonRequestData>
    {

        public string user_id;
        public string token;


        /// <summary>
        /// This function is called before request sending to the server. Here you can add Fields, QueryParameteres and Headers to the request.
        /// (还可以使用的方法是    request.AddField("online_platform", "system"); // same as  request.FieldCollection.Add(new MPFormField("online_platform", "system));
        /// </summary>
        /// <param name="request">Request.</param>
        public override void OnDoRequest(HTTPRequest request)
        {
            // Sends the same two fields as the check request, token and user_id, each trimmed.
            request.AddField("token", token.Trim());
            request.AddField("user_id", user_id.Trim());
        }

        public override void OnRequestFinishedData(CategoryJsonRequestData _data)
        {

            if(_data == null)
            {
                return;
            }

            if (_data.code.Equals("1001"))
            {
                 Debuger.Log("请求成功");

                // data is assigned only on "1001"; on other codes the reply remains only as text
                // in resultData.
                data = _data;
                parsed = true;
                requested = true;
            }
            if (_data.code.Equals("1000"))
            {
            }
        }



        public static Vroom_CategoryJsonRequest DoRequestDatas(Uri uri, string user_id, string token, int timeout = 10000)
        {
            Vroom_CategoryJsonRequest request = new Vroom_CategoryJsonRequest();
            request.user_id = user_id;
            request.token =token;

            request.DoRequestDatas(uri);

            request.WaitForRequestFinished(timeout);

            if (request.IsSuccessful())
            {
                return request;
            }

            return null;
        }

    }
}
