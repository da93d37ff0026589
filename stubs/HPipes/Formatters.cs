// Stand-in per H.Formatters (pacchetto NuGet H.Formatters / H.Formatters.Newtonsoft.Json, non servito qui):
// il formatter JSON con cui H.Pipes serializza i messaggi sul named pipe.
using System.Text;
using Newtonsoft.Json;

namespace H.Formatters
{
    public interface IFormatter
    {
        byte[] Serialize(object obj);
        T Deserialize<T>(byte[] bytes);
    }

    public class NewtonsoftJsonFormatter : IFormatter
    {
        public byte[] Serialize(object obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }

        public T Deserialize<T>(byte[] bytes)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }
    }
}
