namespace Core.Http
{
	public enum HttpMethod
	{
		Get,
		Post,
		Put
	}

	public enum RequestPlacement
	{
		// запрос посылается как поля формы в запросе 
		WebForms,
		QueryString,
		Body = WebForms,
		Uri = QueryString
	}
}
