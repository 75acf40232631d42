namespace TPR.Alert
{
}

namespace TPR.Enum.Alert
{
}

namespace TPR.News
{
}

namespace TPR.Enum.News
{
}

namespace GarteTia.Events
{
}
