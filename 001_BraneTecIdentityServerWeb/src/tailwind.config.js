// Tailwind CSS 3 for the site's own views: the library's theme, without its prefix; the library's
// stylesheet, loaded first, brings the base styles.
const library = require('../../002_BraneTecSharedWebCommon/src/tailwind.config.js');

module.exports = {
  theme: library.theme,
  corePlugins: { preflight: false },
  content: {
    relative: true,
    files: ['./Pages/**/*.{razor,cs}', './Layouts/**/*.cs', './Shared/**/*.razor'],
  },
};
