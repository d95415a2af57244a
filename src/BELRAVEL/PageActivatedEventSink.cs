using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
}
